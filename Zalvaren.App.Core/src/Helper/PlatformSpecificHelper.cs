using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Page = Xamarin.Forms.Page;

namespace Zalvaren.App.Core.Helper
{
    /// <summary>
    /// The pages' iOS safe-area settings through Xamarin.Forms' platform specifics; on other
    /// platforms they have no effect.
    /// </summary>
    public static class PlatformSpecificHelper
    {
        public static void SetIOSUseSafeArea(Page page)
        {
            page.On<iOS>().SetUseSafeArea(true);
        }

        public static Thickness GetIOSSafeAreaInsets(Page page)
        {
            return page.On<iOS>().SafeAreaInsets();
        }
    }
}
