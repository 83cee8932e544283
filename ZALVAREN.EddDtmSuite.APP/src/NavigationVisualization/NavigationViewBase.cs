/*
 * Builds a navigation column whose top holds a search bar that stays hidden until a scroll reaches
 * the top; at that point the bar appears and the view model reads device parameters for search.
 * Typing at least two characters runs the view model's search command, and its SearchCompleted
 * event shows a result list laid over the content grid. A translucent overlay appears while the
 * bar has focus. One view model backs every binding, subclasses supply content through SetItems
 * and the protected grid, and the converters at the end shape each result row.
 */
using System;
using System.Windows.Input;
using static ZALVAREN.EddDtmSuite.APP.Model.DeviceDataModel;
using ZALVAREN.EddDtmSuite.APP.Search;
using Zalvaren.App.View.Core.Converters;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.NavigationVisualization
{
    public abstract class NavigationViewBase : ContentView
    {
        private SearchBar _searchBar;
        private BoxView _spacer;
        /// <summary>
        /// Shared binding context for the search bar, the result list and the reading indicator;
        /// its commands and events drive everything the constructor wires up.
        /// </summary>
        protected NavigationViewModelBase _viewModel;
        /// <summary>
        /// Holds the overlay and the result list in cell 0,0; subclasses reach it through this
        /// protected field.
        /// </summary>
        protected Grid _viewGrid;

        public double ScreenWidth { get; internal set; }
        public NavigationColumnView Host { get; set; }
        /// <summary>
        /// Assigned in the constructor, so it is null until construction finishes; whatever scroll
        /// source invokes it triggers the one-time reveal of the search bar.
        /// </summary>
        public EventHandler<ScrolledEventArgs> ScrolledEventHandler { get; set; }

        internal abstract void SetItems();

        public NavigationViewBase(NavigationViewModelBase viewModel)
        {
            _viewModel = viewModel;

            var hiddingView = new BoxView
            {
                BackgroundColor = ZalvarenColors.ParametrizationTextColor.MultiplyAlpha(.3),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            // The tap command does something only on iOS, where it removes focus from the search
            // bar, which in turn hides this overlay through the Unfocused handler; on other
            // platforms the tap is swallowed.
            hiddingView.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // https://github.com/xamarin/Xamarin.Forms/issues/10127
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        _searchBar.Unfocus();
                    }
                })
            });

            // Starts hidden and shares cell 0,0 with the overlay; it is added after the overlay,
            // so it draws on top of it.
            var searchResultsView = new CollectionView
            {
                BackgroundColor = ZalvarenColors.SearchResultsBackgroundColor,
                IsVisible = false,
                BindingContext = _viewModel,
                ItemTemplate = new DataTemplate(() =>
                {
                    // Builds one row per search result, whose binding context is that result item:
                    // a 38-wide glyph column and a star column stacking label, route and a
                    // one-pixel divider.
                    var grid = new Grid();
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 38 });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                    var iconLabel = new Label
                    {
                        FontSize = 38,
                        Margin = new Thickness { Top = 3, Bottom = 3 },
                        Style = ZalvarenImageStyles.GlyphStyle
                    };
                    iconLabel.SetBinding(Label.TextProperty, "NavigationItem.GlyphCode");
                    iconLabel.SetBinding(Label.TextColorProperty, "NavigationItem.GlyphColor");
                    // The glyph shows only for page items, through ItemKindToBoolConverter.
                    iconLabel.SetBinding(IsVisibleProperty, "ItemKind", converter: new ItemKindToBoolConverter());

                    var textLabel = new Label
                    {
                        TextColor = ZalvarenColors.DefaultForegroundColor,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Margin = new Thickness { Top = 8 }
                    };
                    textLabel.SetBinding(Label.TextProperty, "Label");
                    // This binding overrides the fixed Top 8 margin above: when there is no route,
                    // the label gets more padding to fill the space the route label would take.
                    textLabel.SetBinding(MarginProperty, "Route", converter: new NullOrEmptyToMarginConverter());

                    var routeLabel = new Label
                    {
                        TextColor = ZalvarenColors.TextGreyColor,
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                    };
                    routeLabel.SetBinding(Label.TextProperty, "Route", converter: new RouteToStringConverter());
                    routeLabel.SetBinding(IsVisibleProperty, "Route", converter: new NullOrEmptyToIsVisibleConverter());

                    grid.Children.Add(iconLabel, 0, 0);
                    grid.Children.Add(new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        MinimumHeightRequest = 60,
                        Children =
                        {
                            textLabel,
                            routeLabel,
                            new BoxView { BackgroundColor = ZalvarenColors.LightGrayColor, HeightRequest = 1, Margin = new Thickness { Top = 3 } }
                        }
                    }, 1, 0);

                    var tapGesture = new TapGestureRecognizer
                    {
                        Command = _viewModel.NavigateToCommand
                    };
                    // The command is the view model's NavigateToCommand, captured when the
                    // template runs, and the parameter is bound to "." so the tapped result item
                    // itself is passed.
                    tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                    grid.GestureRecognizers.Add(tapGesture);

                    return grid;
                })
            };
            searchResultsView.SetBinding(ItemsView.ItemsSourceProperty, "SearchResult");

            // A null SearchResult makes the lifted comparison false, so the list stays hidden both
            // on null and on zero results.
            _viewModel.SearchCompleted += (_, __) => searchResultsView.IsVisible = _viewModel.SearchResult?.Count > 0;

            var readingForSearchIndicator = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BindingContext = _viewModel,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor.MultiplyAlpha(.8),
                Children =
                {
                    new ActivityIndicator{ HeightRequest = 16, IsRunning = true },
                    new Label
                    {
                        Text = DeviceModel.Dictionary.Text("DoeJ_sId_210713_163024"),
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                    }
                }
            };

            // Lies in the same grid cell as the search bar, so while parameters are being read it
            // covers the bar with a spinner and a caption.
            readingForSearchIndicator.SetBinding(IsVisibleProperty, "IsReadingDeviceParameterForSearch");

            _searchBar = new SearchBar
            {
                BindingContext = _viewModel,
                Placeholder = DeviceModel.Dictionary.Text("DoeJ_sId_210705_163012"),
                IsSpellCheckEnabled = false,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SearchBar)),
                Keyboard = Keyboard.Plain,
                Margin = new Thickness { Bottom = 8 },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            _searchBar.SetBinding(SearchBar.TextProperty, "SearchText", mode: BindingMode.TwoWay);
            // Pressing search runs the same command that TextChanged runs, so a search can execute
            // both from typing and from the keyboard's search key.
            _searchBar.SetBinding(SearchBar.SearchCommandProperty, "SearchCommand", mode: BindingMode.OneWay);
            _searchBar.Focused += (_, __) => hiddingView.IsVisible = true;
            _searchBar.Unfocused += (_, __) => hiddingView.IsVisible = false;
            _searchBar.TextChanged += (s, e) =>
            {
                // A null or one-character text fails this test; for example, typing "a" hides the
                // results, while "ab" runs SearchCommand with "ab".
                if (e.NewTextValue?.Length >= 2)
                {
                    _viewModel.SearchCommand.Execute(_searchBar.Text);
                }
                else
                {
                    searchResultsView.IsVisible = false;
                }
            };

            _viewGrid = new Grid { BackgroundColor = ZalvarenColors.DefaultBackgroundColor, VerticalOptions = LayoutOptions.FillAndExpand };
            _viewGrid.Children.Add(hiddingView, 0, 0);
            _viewGrid.Children.Add(searchResultsView, 0, 0);

            var searchBarContainer = new Grid
            {
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                IsVisible = false
            };
            searchBarContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // This 4-unit second row stays empty and only adds a gap; both children sit in row 0.
            searchBarContainer.RowDefinitions.Add(new RowDefinition { Height = 4 });
            searchBarContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            searchBarContainer.Children.Add(_searchBar, 0, 0);
            searchBarContainer.Children.Add(readingForSearchIndicator, 0, 0);

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    searchBarContainer,
                    _viewGrid,
                }
            };

            ScrolledEventHandler = async (_, e) =>
            {
                if (e.ScrollY <= 0 && !searchBarContainer.IsVisible)
                {
                    searchBarContainer.IsVisible = true;
                    // Sets the requested height to one less than the spacer's current rendered
                    // height once the container becomes visible.
                    _spacer.HeightRequest = _spacer.Height - 1;
                    await _viewModel.ReadDeviceParameterForSearch();
                }
            };

            _spacer = new BoxView { HeightRequest = 1 };

            var rootGrid = new Grid
            {
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
            };
            // The spacer and the stack share cell 0,0, so the spacer's requested height adds to
            // the grid's size without pushing the stack down.
            rootGrid.Children.Add(_spacer, 0, 0);
            rootGrid.Children.Add(stack, 0, 0);

            Content = rootGrid;
        }

        public void SetSpacerHeight(double spacerHeight)
        {
            // Lets an outside caller size the root grid through the spacer; the first scroll to
            // the top later changes this request.
            _spacer.HeightRequest = spacerHeight;
        }

        public void DismissSearch()
        {
            // Clearing the text reaches the search bar only if the view model reports the change;
            // the resulting null text then hides the results through the TextChanged handler.
            // Unfocus then hides the overlay.
            _viewModel.SearchText = null;
            _searchBar.Unfocus();
        }
    }

    /// <summary>
    /// Maps a selected flag to a highlight background; a null or non-bool value makes the cast
    /// throw.
    /// </summary>
    class SelectedItemBackColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => (bool)value ? ZalvarenColors.SelectionColor : ZalvarenColors.ParametrizationPageBackgroundColor;

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }

    /// <summary>
    /// Inverts the colours of SelectedItemBackColorConverter for text, so selected text uses the
    /// page background colour.
    /// </summary>
    class SelectedItemTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => (bool)value ? ZalvarenColors.ParametrizationPageBackgroundColor : ZalvarenColors.ParametrizationTextColor;

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }

    /// <summary>
    /// Turns a semicolon-separated route into an arrow path, for example "Setup;Outputs" becomes
    /// "Setup → Outputs"; a null route stays null.
    /// </summary>
    public class RouteToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value?.ToString().Replace(";", " → ");

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }

    public class ItemKindToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Unboxing needs an ItemKind value; a null or another type throws instead of returning
        /// false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => (ItemKind)value == ItemKind.Page;

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }

    /// <summary>
    /// Chooses the label margin from the route: null or empty gives Top 14 and Bottom 6, anything
    /// else gives Top 8.
    /// </summary>
    public class NullOrEmptyToMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value?.ToString()))
            {
                return new Thickness { Top = 14, Bottom = 6 };
            }
            else
            {
                return new Thickness { Top = 8 };
            }
        }

        /// <summary>
        /// Every converter here throws in ConvertBack, so bindings that use them must stay one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }
}
