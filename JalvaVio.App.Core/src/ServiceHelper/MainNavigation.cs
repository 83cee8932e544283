/*
 * Plain holder for the three navigation stacks; each property stays null until some code assigns
 * it through its public setter.
 */
using Xamarin.Forms;

namespace JalvaVio.App.Core.ServiceHelper
{
    public class MainNavigation:IMainNavigation
    {
        public INavigation RootNavigation { get; set; }
        public INavigation MasterNavigation { get; set; }
        public INavigation DetailNavigation { get; set; }

        public MainNavigation()
        {
        }
    }
}
