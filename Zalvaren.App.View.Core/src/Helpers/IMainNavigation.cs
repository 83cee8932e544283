/*
 * Gives access to the root, menu and detail navigation stacks and raises events on page push and
 * pop.
 */
using System;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Helpers
{
    public interface IMainNavigation
    {
        INavigation RootNavigation { get; }
        INavigation MenuNavigation { get; }
        INavigation DetailNavigation { get; }
        event Action<Page> PagePopped;
        event Action<Page> PagePushed;
    }
}
