using Xamarin.Forms;

namespace SylaTra.Application.Views.StyleControls
{
    /// <summary>
    /// Placeholder block drawn in Color while the real content loads (the shimmer rows).
    /// </summary>
    public class SkeletonBox : BoxView
    {
    }
}
