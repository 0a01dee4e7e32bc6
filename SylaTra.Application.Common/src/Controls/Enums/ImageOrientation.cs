/*
 * Positions for an image; values are fixed explicitly from 0 to 4.
 */
namespace SylaTra.Application.Common.Controls.Enums
{
    public enum ImageOrientation
    {
        ImageToLeft = 0,
        ImageOnTop = 1,
        ImageToRight = 2,
        ImageOnBottom = 3,
        ImageCentered = 4
    }
}
