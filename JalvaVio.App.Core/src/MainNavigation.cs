using System;
using Xamarin.Forms;

namespace JalvaVio.App.Core
{
    /// <summary>
    /// The navigation targets of the main page (root, menu and detail stacks) that the app sets,
    /// under the view core's navigation interface; PagePopped and PagePushed report the changes of
    /// the main navigation page's stack.
    /// </summary>
    public class MainNavigation : ServiceHelper.MainNavigation, Zalvaren.App.View.Core.Helpers.IMainNavigation
    {
        private NavigationPage _mainNavigationPage;

        public event Action<Page> PagePopped;

        public event Action<Page> PagePushed;

        public INavigation MenuNavigation
        {
            get => MasterNavigation;
            set => MasterNavigation = value;
        }

        public NavigationPage MainNavigationPage
        {
            get => _mainNavigationPage;
            set
            {
                if (_mainNavigationPage != null)
                {
                    _mainNavigationPage.Popped -= OnPopped;
                    _mainNavigationPage.Pushed -= OnPushed;
                }

                _mainNavigationPage = value;

                if (_mainNavigationPage != null)
                {
                    _mainNavigationPage.Popped += OnPopped;
                    _mainNavigationPage.Pushed += OnPushed;
                }
            }
        }

        private void OnPopped(object sender, NavigationEventArgs e) => PagePopped?.Invoke(e.Page);

        private void OnPushed(object sender, NavigationEventArgs e) => PagePushed?.Invoke(e.Page);
    }
}
