/*
 * Shows a help text above a tappable list of items, each with a label and a checkbox-style marker,
 * all bound to MessageAssistantFbSelectionViewModel. A tap hands the item to the view model's
 * OnFbSelected. The check glyph's visibility follows the item's IsSelected, so the view model
 * holds the selection state. The IPageView members do nothing here, and ReadDataFromDevice returns
 * a task that does no work.
 */
using Xamarin.Forms;
using Zalvaren.App.View.Core.Styles;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    public class MessageAssistantFbSelection : ContentView, IPageView
    {
        public MessageAssistantFbSelection(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            // The model must be a MessageAssistantFbSelectionViewModel; otherwise vm is null and
            // reading vm.HelpText below throws.
            var vm = model as MessageAssistantFbSelectionViewModel;

            BackgroundColor = ZalvarenColors.CellBackgroundColor;
            Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 0, 4, 4);

            var listView = new ListView() { BindingContext = vm, SelectionMode = ListViewSelectionMode.None};

            // With SelectionMode None, the ListView keeps no selection of its own, but ItemTapped
            // still fires on every tap.
            listView.ItemTapped += (_, e) => vm.OnFbSelected(e.Item);
            listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(MessageAssistantFbSelectionViewModel.Items));

            // HelpText is read once here and is not bound, so later changes to it are not shown.
            Content = new StackLayout
            {
                Spacing = 4,
                Padding = new Thickness(4, 8, 4, 4), // Abstand (Padding) des Inhaltes vom Rand [Left, Top, Right, Buttom]
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new Label { Text = vm.HelpText, FontSize = AppConstants.ParameterNameFontSize, TextColor = AppConstants.InfoTextColor },
                    listView
                },
            };

            listView.ItemTemplate = new DataTemplate(() =>
            {
                var sl = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = ZalvarenColors.CellBackgroundColor };
                var label = new Label() { FontSize = AppConstants.ParameterNameFontSize, VerticalTextAlignment = TextAlignment.Center };

                label.SetBinding(Label.TextProperty, nameof(MessageAssistantFbSelectionItem.Label));

                var yellowCheckmark = new Label
                {
                    Text = JalvaVioIcon.Check,
                    FontSize = 26,
                    WidthRequest = 26,
                    HeightRequest = 26,

                    Margin = new Thickness() {  Top = 3 },
                    Style = ZalvarenImageStyles.GlyphStyle,
                };

                // The check glyph is shown only while the bound item's IsSelected is true.
                yellowCheckmark.SetBinding(IsVisibleProperty, nameof(MessageAssistantFbSelectionItem.IsSelected));

                var uncheckedbox = new Label
                {
                    Text = "□",
                    TextColor=ZalvarenColors.VisualElementsColor,
                    FontSize = 26,

                };
                // AbsoluteLayout places both labels at the same origin, and the check glyph, added
                // second, is drawn over the empty box.
                var checkBoxes = new AbsoluteLayout();
                checkBoxes.Children.Add(uncheckedbox);
                checkBoxes.Children.Add(yellowCheckmark);

                sl.Children.Add(label);
                // Its FillAndExpand option takes up the spare width, which pushes the checkbox to
                // the right edge of the row.
                sl.Children.Add(new Label { Text = " " /* Spacer for StackLayout (otherwise DataTemplate raises exception...) */, HorizontalOptions = LayoutOptions.FillAndExpand });
                sl.Children.Add(checkBoxes);

                return new ViewCell { View = sl };
            });
        }

        public void Initialize() { }

        public void OnCancel() { }

        public void OnResume() { }

        public void PrepareToRelease() { }

        /// <summary>
        /// Runs an empty delegate on the thread pool, so callers can await a task that completes at
        /// once.
        /// </summary>
        public System.Threading.Tasks.Task ReadDataFromDevice() => System.Threading.Tasks.Task.Run(() => { });

        public void Refresh() { }

        public void ShowUnlockDialog(bool isParameterEditRequest) { }

        public void StartCommunication() { }
    }
}
