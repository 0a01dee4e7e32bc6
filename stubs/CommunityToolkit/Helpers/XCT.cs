// Stands in for Xamarin.CommunityToolkit.Helpers.XCT: the call that makes sure the toolkit assembly is loaded.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        /// <summary>
        /// Calling this loads the toolkit assembly; the stand-in has nothing else to set up.
        /// </summary>
        public static void Init()
        {
        }
    }
}
