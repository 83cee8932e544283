// Stands in for the Android platform's page presenter: sends Appearing/Disappearing as the shown pages change.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace JalvaVio.App.Host.Headless
{
    sealed class HeadlessScreen
    {
        static readonly System.Reflection.PropertyInfo IsPlatformEnabled = typeof(VisualElement).GetProperty(
            nameof(VisualElement.IsPlatformEnabled), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

        readonly Application _app;
        readonly HashSet<Page> _watched = new HashSet<Page>();
        List<Page> _shown = new List<Page>();
        bool _updateQueued;

        public HeadlessScreen(Application app)
        {
            _app = app;
            _app.PropertyChanged += (s, e) => QueueUpdate();
            _app.ModalPushed += (s, e) => QueueUpdate();
            _app.ModalPopped += (s, e) => QueueUpdate();
            _app.DescendantAdded += (s, e) => Watch(e.Element);
            _app.DescendantRemoved += (s, e) => QueueUpdate();
            foreach (var element in _app.LogicalChildren.SelectMany(c => new[] { c }.Concat(((Element)c).Descendants())))
                Watch(element);
        }

        public event Action<Page> TopPageChanged;

        public Page TopPage => _shown.LastOrDefault();

        public IReadOnlyList<Page> ShownPages => _shown;

        void Watch(Element element)
        {
            if (element is Page page && _watched.Add(page))
                page.PropertyChanged += OnPagePropertyChanged;
            QueueUpdate();
        }

        void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage" || e.PropertyName == nameof(FlyoutPage.Detail)
                || e.PropertyName == nameof(FlyoutPage.Flyout) || e.PropertyName == nameof(FlyoutPage.IsPresented))
                QueueUpdate();
        }

        // As on the device, a page appears after the navigation that shows it has run.
        void QueueUpdate()
        {
            if (_updateQueued)
                return;
            _updateQueued = true;
            Device.BeginInvokeOnMainThread(Update);
        }

        public void Update()
        {
            _updateQueued = false;
            var shown = new List<Page>();
            var modals = _app.MainPage?.Navigation.ModalStack;
            Collect(modals != null && modals.Count > 0 ? modals[modals.Count - 1] : _app.MainPage, shown);
            var oldTop = TopPage;
            foreach (var page in Enumerable.Reverse(_shown).Where(p => !shown.Contains(p)))
                page.SendDisappearing();
            _shown = shown;
            foreach (var page in shown)
            {
                // As the platform does for a page it shows, so that its alerts and action sheets are sent.
                IsPlatformEnabled.SetValue(page, true);
                page.SendAppearing();
            }
            if (TopPage != oldTop)
                TopPageChanged?.Invoke(TopPage);
        }

        static void Collect(Page page, List<Page> shown)
        {
            if (page == null)
                return;
            shown.Add(page);
            switch (page)
            {
                case NavigationPage navigationPage:
                    Collect(navigationPage.CurrentPage, shown);
                    break;
                case FlyoutPage flyoutPage:
                    if (flyoutPage.IsPresented || ((IFlyoutPageController)flyoutPage).ShouldShowSplitMode)
                        Collect(flyoutPage.Flyout, shown);
                    Collect(flyoutPage.Detail, shown);
                    break;
                case MultiPage<Page> multiPage:
                    Collect(multiPage.CurrentPage, shown);
                    break;
            }
        }
    }
}
