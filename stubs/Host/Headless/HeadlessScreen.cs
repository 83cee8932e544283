// Stands in for the Android platform's page presenter: renders each shown page (hands it to the host's renderers, enables
// its views), sends Appearing/Disappearing as the shown pages change, and lays them out on the display.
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
        readonly HashSet<Page> _rendered = new HashSet<Page>();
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

        // Raised once for each page when it is first shown, before it appears, as a renderer is made for it on the phone.
        public event Action<Page> PageRendered;

        public Page TopPage => _shown.LastOrDefault();

        public IReadOnlyList<Page> ShownPages => _shown;

        void Watch(Element element)
        {
            if (element is Page page && _watched.Add(page))
                page.PropertyChanged += OnPagePropertyChanged;
            // A view added to a shown page gets its renderer at once.
            var owner = element;
            while (owner != null && !(owner is Page))
                owner = owner.Parent;
            if (element is VisualElement && _shown.Contains(owner as Page))
                IsPlatformEnabled.SetValue(element, true);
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
                if (_rendered.Add(page))
                    PageRendered?.Invoke(page);
                // As the platform does for a page it shows and its views, so that alerts are sent and layouts measure.
                foreach (var visual in new Element[] { page }.Concat(page.Descendants()).OfType<VisualElement>())
                    IsPlatformEnabled.SetValue(visual, true);
                page.SendAppearing();
            }
            if (shown.Count > 0)
                LayOut(shown[0], new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
            if (TopPage != oldTop)
                TopPageChanged?.Invoke(TopPage);
        }

        // Lays the page out in its bounds and the pages it shows in their parts of them: below a navigation page's bar
        // (the Android action bar, 56 dp), and a flyout page's menu beside its detail at the Android default width (320 dp).
        void LayOut(Page page, Rectangle bounds)
        {
            page.Layout(bounds);
            var area = new Rectangle(Point.Zero, bounds.Size);
            switch (page)
            {
                case NavigationPage navigationPage when navigationPage.CurrentPage != null:
                    var bar = NavigationPage.GetHasNavigationBar(navigationPage.CurrentPage) ? 56 : 0;
                    area = new Rectangle(0, bar, area.Width, area.Height - bar);
                    ((IPageController)page).ContainerArea = area;
                    LayOut(navigationPage.CurrentPage, area);
                    break;
                case FlyoutPage flyoutPage:
                    var controller = (IFlyoutPageController)flyoutPage;
                    var flyoutWidth = Math.Min(320, area.Width);
                    controller.FlyoutBounds = new Rectangle(0, 0, flyoutWidth, area.Height);
                    controller.DetailBounds = controller.ShouldShowSplitMode ? new Rectangle(flyoutWidth, 0, area.Width - flyoutWidth, area.Height) : area;
                    LayOut(flyoutPage.Flyout, controller.FlyoutBounds);
                    LayOut(flyoutPage.Detail, controller.DetailBounds);
                    break;
                case MultiPage<Page> multiPage when multiPage.CurrentPage != null:
                    LayOut(multiPage.CurrentPage, area);
                    break;
            }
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
