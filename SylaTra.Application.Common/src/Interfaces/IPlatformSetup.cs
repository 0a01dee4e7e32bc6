/*
 * Platform startup contract with setup steps: begin setup with or without the app, register
 * components, initialize, and raise PlatformRegistered.
 */
using System;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IPlatformSetup
    {
        void BeginSetup(IApp app);
        void BeginSetup();
        void RegisterComponents();
        void Initialize();
        event EventHandler PlatformRegistered;
    }
}
