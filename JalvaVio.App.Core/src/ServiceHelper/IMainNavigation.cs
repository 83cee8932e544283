/*
 * Read-only access to the root, master and detail navigation stacks.
 */
using Xamarin.Forms;

namespace JalvaVio.App.Core.ServiceHelper
{
    public interface IMainNavigation
    {
        INavigation RootNavigation { get; }
        INavigation MasterNavigation { get; }
        INavigation DetailNavigation { get; }
    }
}
