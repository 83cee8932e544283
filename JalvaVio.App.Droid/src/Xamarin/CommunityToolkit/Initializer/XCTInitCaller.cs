/*
 * Provides an instance method that initialises the Xamarin Community Toolkit.
 */
using Android.App;
using Xamarin.CommunityToolkit.Initializer;

namespace Xamarin.CommunityToolkit.Initializer
{
	internal sealed class XCTInitCaller
    {
        public void CallInit()
        {
            Xamarin.CommunityToolkit.Helpers.XCT.Init();
        }
    }
}
