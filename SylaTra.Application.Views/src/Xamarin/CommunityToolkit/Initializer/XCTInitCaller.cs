/*
 * Holds one method that runs the community toolkit's XCT.Init when it is called.
 */
namespace Xamarin.CommunityToolkit.Initializer
{
    using global::Xamarin.CommunityToolkit.Helpers;

    // ReSharper disable once ClassNeverInstantiated.Global
#pragma warning disable CA1812 // remove class that never instantiates
    internal sealed class XCTInitCaller
#pragma warning restore CA1812 // remove class that never instantiates
    {
        public void CallInit()
        {
            XCT.Init();
        }
    }
}
