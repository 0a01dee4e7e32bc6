/*
 * Exposes callbacks to invoke when a drawer opens or closes.
 */
using System;

namespace SylaTra.Application.Common
{
    public interface IDrawerListener
    {
        Action DrawerOpened { get; }
        Action DrawerClosed { get; }
    }
}
