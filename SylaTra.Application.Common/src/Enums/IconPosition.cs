/*
 * Side on which an icon sits; Left is the zero default.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum IconPosition
    {
        Left,
        Right
    }
}
