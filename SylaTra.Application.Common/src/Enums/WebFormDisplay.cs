/*
 * How a web form field is displayed; None is the zero default.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum WebFormDisplay
    {
        None,
        Visible,
        Encrypted,
        Hidden,
        HideWhenBlank
    }
}
