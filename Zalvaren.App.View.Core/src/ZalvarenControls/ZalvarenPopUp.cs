/*
 * Shows a modal single-choice list on top of a caller's RelativeLayout and removes it again.
 * ShowSingleListPopUp turns each source element into a PopUpListItem through the two converter
 * delegates. It then builds a full-size layer holding a half-transparent backdrop and a fixed 320
 * by 250 box with a title and the list, and adds that layer to the root. All state lives in static
 * properties, so a second show overwrites RootRelativeLayout and PopUpLayout, and DismissPopUp
 * then removes only the latest layer. Tapping any row or the backdrop ends in DismissPopUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public static class ZalvarenPopUp
    {
        /// <summary>
        /// Rebuilt on every show in the same order as originalItems, which lets the tap handler map
        /// a tapped row back to its source element by index.
        /// </summary>
        static List<PopUpListItem> Items { get; set; } = null;
        /// <summary>
        /// Guards DismissPopUp, so a second dismiss call after the popup is gone does nothing.
        /// </summary>
        public static bool IsVisible { get; private set; }
        static RelativeLayout RootRelativeLayout { get; set; }
        static RelativeLayout PopUpLayout { get; set; }

        public static void ShowSingleListPopUp<T>(
                    RelativeLayout rootLayout,
                    string title,
                    IEnumerable<T> list,
                    Func<T, string> itemDescriptionConverter,
                    Func<T, bool> itemIsPreSelectedConverter,
                    Action<T, int> itemSelected,
                    Action canceled)
        {
            // Delegates with a default row height of 40.
            ShowSingleListPopUp(rootLayout, 40, title, list, itemDescriptionConverter, itemIsPreSelectedConverter, itemSelected, canceled);
        }

        public static void ShowSingleListPopUp<T>(
            RelativeLayout rootLayout,
            int rowHeight,
            string title,
            IEnumerable<T> list,
            Func<T, string> itemDescriptionConverter,
            Func<T, bool> itemIsPreSelectedConverter,
            Action<T, int> itemSelected,
            Action canceled)
        {
            RootRelativeLayout = rootLayout;

            Items = new List<PopUpListItem>();
            // Materialises the sequence once, or reuses it if it already is an IList<T>, so that
            // the converters and the later index lookup see the same elements; a null list makes
            // ToList throw ArgumentNullException.
            IList<T> originalItems = list as IList<T> ?? list.ToList();
            foreach (var e in originalItems)
            {
                Items.Add(new PopUpListItem
                {
                    Description = itemDescriptionConverter(e),
                    IsSelected = itemIsPreSelectedConverter(e)
                });
            }

            PopUpLayout = new RelativeLayout();
            // Backdrop covering the whole layer; tapping it runs DismissPopUp without calling
            // itemSelected.
            PopUpLayout.Children.Add(new StackLayout
            {
                BackgroundColor = ZalvarenColors.PopUpBackgroundColor,
                Opacity = 0.5,
                GestureRecognizers =  { new TapGestureRecognizer{ Command = new Command(DismissPopUp)} }
            },
            Constraint.Constant(0.0),
            Constraint.Constant(0.0),
            Constraint.RelativeToParent(layout => layout.Width),
            Constraint.RelativeToParent(layout => layout.Height));

            // Each row shows the bound Description, and its check mark is visible only while the
            // row's IsSelected is true, which marks the pre-selected entries.
            var listView = new ZalvarenListView
            {
                ItemsSource = Items,
                RowHeight= rowHeight,
                ItemTemplate = new DataTemplate(() =>
                {
                    var label = new Label()
                    {
                        HeightRequest = rowHeight,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        Style = ZalvarenLabelStyles.TableCellStyle
                    };
                    label.SetBinding(Label.TextProperty, new Binding("Description"));

                    var checkMark = new Image()
                    {
                        Style = ZalvarenImageStyles.DisclosureIndicatorCheckedStyle,
                        HorizontalOptions = LayoutOptions.End
                    };
                    checkMark.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));

                    return new ViewCell()
                    {
                        View = new StackLayout
                        {
                            Padding = new Thickness(10, 5, 10, 5),
                            Orientation = StackOrientation.Horizontal,
                            Children = { label, checkMark }
                        }
                    };
                })
            };
            listView.ItemTapped += (sender, args) =>
            {
                // A row that is already selected raises no itemSelected but still closes the
                // popup. For example, with three items where the second is pre-selected, tapping
                // the third gives index 2 and passes originalItems[2].
                if (args.Item is PopUpListItem item && !item.IsSelected)
                {
                    int index = Items.IndexOf(item);
                    T originalItem = originalItems[index];
                    itemSelected(originalItem, index);
                }
                DismissPopUp();
            };

            // Centred box of fixed size: in a 400 by 800 parent its top-left is at (400/2 - 160,
            // 800/2 - 125) = (40, 275), and its size stays 320 by 250 whatever the parent size.
            PopUpLayout.Children.Add(new StackLayout
            {
                BackgroundColor = ZalvarenColors.CellBackgroundColor,
                Spacing = 0,
                Children =
                        {
                            new Label
                            {
                                Text = title,
                                BackgroundColor = ZalvarenColors.FromHex("#DCDCDC"),
                                HeightRequest = 44,
                                VerticalTextAlignment = TextAlignment.Center,
                                HorizontalTextAlignment = TextAlignment.Center,
                                Style = ZalvarenLabelStyles.TableCellBoldStyle
                            },
                            listView
                        }
            },
            Constraint.RelativeToParent(layout => (layout.Width / 2) - 160),
            Constraint.RelativeToParent(layout => (layout.Height / 2) - 125),
            Constraint.Constant(320),
            Constraint.Constant(250));

            // The layer spans the whole root, so the backdrop takes taps anywhere outside the box.
            rootLayout.Children.Add(PopUpLayout,
                Constraint.Constant(0.0),
                Constraint.Constant(0.0),
                Constraint.RelativeToParent(layout => layout.Width),
                Constraint.RelativeToParent(layout => layout.Height));


            // Set only after the layer is attached, so DismissPopUp removes it only once it is
            // really shown.
            IsVisible = true;
        }

        public static void DismissPopUp()
        {
            if (IsVisible)
            {
                try
                {
                    // Any exception from Remove is swallowed, and IsVisible is cleared regardless
                    // of the outcome.
                    RootRelativeLayout.Children.Remove(PopUpLayout);
                }
                catch (Exception)
                {
                    //unabled to dismiss
                }

                IsVisible = false;
            }
        }
    }
}
