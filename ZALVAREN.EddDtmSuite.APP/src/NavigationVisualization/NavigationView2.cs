/*
 * Builds a page listing navigation groups that expand to show item rows, plus a converter that
 * looks up navigation images. The constructor defines one row template (glyph, label, disclosure
 * indicator, separator) and hands it to a factory that creates each group view. Each group view is
 * recorded in _navigationItems as it is created, so Expand can later find a group by its label,
 * open it and scroll to it. Selection look and taps come from bindings to each NavigationItem's
 * IsSelected and ClickCommand.
 */
using System;
using System.Linq;
using CyraRen;
using Zalvaren.App.View.Core;
using Zalvaren.App.Core;
using Zalvaren.App.Repository.Proxy;
using Zalvaren.App.View.Core.ZalvarenControls;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.NavigationVisualization;
using Zalvaren.App.View.Core.Styles;
using System.Collections.Generic;
using static Zalvaren.App.View.Core.Styles.ZalvarenImageStyles;
using Xamarin.Essentials;

using System.IO.Compression;
using Zalvaren.App.View.Core.Converters;
using Xamarin.Forms;


namespace ZALVAREN.EddDtmSuite.APP.NavigationVisualization
{
    public class NavigationView2 : NavigationViewBase
    {
        public NavigationView2(NavigationViewModel2 viewModel, Action<NavigationItem> itemSelected, bool showSelection = true)
            : base(viewModel)
        {
            // The view model receives a reference to this page and the callback for a chosen item
            // before any bindings are set up.
            _viewModel.ParentPage = this;
            _viewModel.ItemSelected = itemSelected;
            _showSelection = showSelection;

            BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;
            VerticalOptions = LayoutOptions.FillAndExpand;


            // The template runs once per row, and every binding below resolves against that row's
            // NavigationItem as its binding context.
            var pageItemtemplate = new DataTemplate(() =>
            {
                // IconImage
                var icon = new Label
                {
                    FontSize = 38,
                    Style = GlyphStyle
                };
                icon.SetBinding(Label.TextProperty, nameof(NavigationItem.GlyphCode));
                icon.SetBinding(Label.TextColorProperty, nameof(NavigationItem.GlyphColor));


                // Label
                var label = new Label
                {
                    FontSize = AppConstants.ParameterNameFontSize,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                label.SetBinding(Label.TextProperty, nameof(NavigationItem.Label), BindingMode.TwoWay);
                // Text color follows IsSelected through the shared converter, so a row's color
                // changes when the item's selection state changes.
                label.SetBinding(Label.TextColorProperty, nameof(NavigationItem.IsSelected), BindingMode.OneWay, converter: _selectedTextColorConverter);

                // ContentLayout
                var contentLayout = new StackLayout
                {
                    Padding = new Thickness(0, 0, 5, 0),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        icon,
                        label,
                        new DisclosureIndicatorLabel
                        {
                            HorizontalOptions = LayoutOptions.End,
                            VerticalTextAlignment = TextAlignment.Center
                        }
                    }
                };

                // Separator
                var separator = new BoxView
                {
                    BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };
                // The separator's visibility is driven by IsSelected through
                // separatorVisibleConverter.
                separator.SetBinding(VisualElement.IsVisibleProperty, nameof(NavigationItem.IsSelected), BindingMode.TwoWay,
                    converter: separatorVisibleConverter);

                // Layout
                var layout = new StackLayout
                {
                    Padding = new Thickness { Left = 6 },
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 44,
                    Children =
                {
                    separator,
                    contentLayout
                }
                };

                // _showSelection is read when each row is built, not when the template is defined;
                // it is already set because it is assigned earlier in the constructor.
                if (_showSelection)
                {
                    layout.SetBinding(VisualElement.BackgroundColorProperty, nameof(NavigationItem.IsSelected), BindingMode.OneWay, converter: _selectedBackColorConverter);
                }

                var tapGestureRecognizer = new TapGestureRecognizer();
                // The tap's command comes from the row item's ClickCommand, so the action belongs
                // to the item rather than to this view.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(NavigationItem.ClickCommand));
                layout.GestureRecognizers.Add(tapGestureRecognizer);

                contentLayout.GestureRecognizers.Add(tapGestureRecognizer);

                return layout;
            });

            // Every group view this factory returns is also appended to _navigationItems, which is
            // the only list Expand searches.
            var _navView = new DropdownNavigationView(_viewModel, () =>
            {
                var item = new DropdownNavigationItemView(pageItemtemplate);
                // Each group gets the row template, its own label, its child items as the source
                // of rows, and header visibility from IsTitle.
                item.SetBinding(DropdownNavigationItemView.LabelProperty, "Label");
                item.SetBinding(DropdownNavigationItemView.ItemsSourceProperty, nameof(NavigationItem.Items));
                item.SetBinding(DropdownNavigationItemView.IsHeaderVisibleProperty, nameof(NavigationItem.IsTitle));
                _navigationItems.Add(item);
                return item;
            });

            // The top-level groups come from the NavItems path on the binding context.
            _navView.SetBinding(DropdownNavigationView.ItemsSourceProperty, "NavItems");
            // Inserting at index 0 puts the navigation view first among the grid's children.
            _viewGrid.Children.Insert(0, _navView);

        }

        public void Expand(string categoryName)
        {
            // Matches only groups created so far by the item factory below; with no match, nothing
            // is expanded.
            var item = _navigationItems.FirstOrDefault(navItem => navItem.LabelText == categoryName);
            if (item == null)
                return;
            // Expand, scroll and emphasize run in that order; ScrollToAsync is not awaited, so
            // Emphasize starts while the scroll may still be animating.
            item.Expand();
            Host.ScrollToAsync(item, ScrollToPosition.Start, true);
            item.Emphasize();
        }

        /// <summary>
        /// These converters are created once and shared by every row the template builds.
        /// </summary>
        private SelectedItemBackColorConverter _selectedBackColorConverter = new SelectedItemBackColorConverter();
        private SelectedItemTextColorConverter _selectedTextColorConverter = new SelectedItemTextColorConverter();
        private Zalvaren.App.View.Core.Converters.InverseBooleanConverter separatorVisibleConverter = new Zalvaren.App.View.Core.Converters.InverseBooleanConverter();
        private readonly bool _showSelection;
        /// <summary>
        /// Filled only by the group factory in the constructor; it starts empty.
        /// </summary>
        private List<DropdownNavigationItemView> _navigationItems = new List<DropdownNavigationItemView>();

        internal override void SetItems()
        {
        }

        class DefaultTemplate : AbsoluteLayout
        {
            public DefaultTemplate()
            {
            }

        }
    }

    public class NavigationIconImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For a value "Home" the lookup name is "Navigation.Home"; a non-string value fails
            // the cast with an InvalidCastException, and null gives "Navigation.".
            string imgName = "Navigation." + ((string)value);
            return DtmPicturesLib.GetImage(imgName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way, so any attempt to convert an image back to a name throws.
            throw new NotImplementedException();
        }
    }
}
