/*
 * Scroll target within a view; None is the zero default.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum ScrollPosition
    {
        None,
        Top,
        Middle,
        Bottom
    }
}
