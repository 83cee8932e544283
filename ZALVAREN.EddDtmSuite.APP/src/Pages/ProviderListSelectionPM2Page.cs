/*
 * Shows a pull-to-refresh list of providers from a ProviderListSelectionPM2ViewModel and hands a
 * tapped row to that view model, which owns the data and the selection state. The constructor
 * initializes the view model with the split view controller, binds the list to the view model's
 * Items, and builds one row layout per item. The view model reports back through two callbacks:
 * RefreshFinished from the constructor and InfoMessage from Initialize, which must run before any
 * info message is raised. The remaining IPageView members pass the page lifecycle to the view
 * model.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Essentials;

using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Styles;

using ZALVAREN.EddDtmSuite.APP.Model;
using CyraRen;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    public class ProviderListSelectionPM2Page : ContentView, IPageView
    {
        private ProviderListSelectionPM2ViewModel vm = null;

        private DeviceDataModel dm = null;

        private ISplitViewController parametrizationViewController;
        /// <summary>
        /// The same controller object, seen as a message box; Initialize uses it to show the view
        /// model's info messages.
        /// </summary>
        private IMessageBox messageBox;

        private ListView list;

        public ProviderListSelectionPM2Page(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            this.parametrizationViewController = parametrizationViewController;
            this.messageBox = parametrizationViewController as IMessageBox;

            VerticalOptions = LayoutOptions.FillAndExpand;
            this.dm = DeviceDataModel.DeviceModel;
            // The model must be a ProviderListSelectionPM2ViewModel, because the next line calls
            // into it.
            this.vm = model as ProviderListSelectionPM2ViewModel;
            this.vm.Initialize(parametrizationViewController);

            // Selection mode None keeps rows from staying highlighted; a row's selection is shown
            // only by its own IsSelected image, while taps still arrive through ItemTapped.
            list = new ListView
            {
                BindingContext = vm,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Start,
                RefreshCommand = vm.RefreshCommand,
                IsPullToRefreshEnabled = true,
            };

            StackLayout mainLayout = new StackLayout() { Spacing = 4 };
            mainLayout.Padding = new Thickness(4, 8, 4, 4);
            mainLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            mainLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            mainLayout.Children.Add(
                new Label
                {
                    Text = vm.HelpText,
                    FontSize = AppConstants.ParameterNameFontSize,
                    TextColor = AppConstants.InfoTextColor
                });
            mainLayout.Children.Add(list);

            Content = mainLayout;

            list.ItemTapped += (a, e) => 
            {
                this.vm.OnProviderSelected(e.Item as ProviderListItem);
            };

            // Resolves against the view model set as BindingContext above, so the rows come from
            // its Items property.
            list.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Items");

            list.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout stackLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                stackLayout.VerticalOptions = LayoutOptions.FillAndExpand;

                var imgSele = new Image()
                {
                    WidthRequest = 26,
                    HeightRequest = 26,
                    Source = DtmPicturesLib.GetImage("Misc.IsSelected.png"),
                };

                // The check image shows only for items whose IsSelected is true; otherwise the
                // empty box drawn under it stays visible.
                imgSele.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");

                AbsoluteLayout aLayout = new AbsoluteLayout();

                // Both children sit at the AbsoluteLayout's origin, and the image, added second,
                // draws on top of the box glyph.
                Label uncheckedbox = new Label { Text = "□", FontSize = 26, TextColor = ZalvarenColors.DisabledForegroundColor };
                aLayout.Children.Add(uncheckedbox);
                aLayout.Children.Add(imgSele);

                Label textLabel = new Label() { Style = ZalvarenLabelStyles.TableCellBoldStyle };
                textLabel.SetBinding(Label.TextProperty, "Label");

                Label idLabel = new Label() { Style = ZalvarenLabelStyles.TableCellDetailStyle };
                idLabel.SetBinding(Label.TextProperty, "Id");

                Label signalLabel = new Label() { Style = ZalvarenLabelStyles.TableCellDetailStyle };
                signalLabel.SetBinding(Label.TextProperty, "Signal");

                Label technologyLabel = new Label() { Style = ZalvarenLabelStyles.TableCellBoldStyle };
                technologyLabel.SetBinding(Label.TextProperty, "Technology");

                stackLayout.Children.Add(new StackLayout
                { 
                    Padding = new Thickness(4),
                    Children =
                    { 
                        new StackLayout
                        { 
                            Orientation = StackOrientation.Horizontal,
                            Children = { textLabel, technologyLabel },
                        },
                        new StackLayout
                        { 
                            Orientation = StackOrientation.Horizontal,
                            Children = { idLabel, signalLabel },
                        },
                    }
                });

                // This blank label expands to take the free width, which pushes the checkbox to
                // the right edge of the row.
                stackLayout.Children.Add(new Label { Text = " ", HorizontalOptions = LayoutOptions.FillAndExpand });
                stackLayout.Children.Add(aLayout);

                return new ViewCell
                {
                    View = stackLayout,
                };
            });

            // Pull-to-refresh runs RefreshCommand; the view model calls this back when it is done,
            // so the spinner stops.
            vm.RefreshFinished = () =>
            {
                this.list.IsRefreshing = false;
            };
        }

        #region IPageView

        public void Initialize()
        {
            // Forwards each title and message pair from the view model to the message box.
            vm.InfoMessage = (t, m) => this.messageBox.InfoMessage(t, m);
        }

        public void OnCancel()
        {
            this.vm.Cancel();
        }

        public void OnResume()
        {
            // Guards against a view model that is null.
            if (null != this.vm)
                this.vm.OnResume();
        }

        /// <summary>
        /// Releasing the page cancels the view model's work, just as OnCancel does.
        /// </summary>
        public void PrepareToRelease() { this.vm.Cancel(); }

        public async Task ReadDataFromDevice()
        {
            // Runs the device read on a thread pool thread so the UI thread is not blocked; the
            // returned task completes when the read returns.
            await Task.Run(() => this.vm.ReadDataFromDevice());
        }

        public void Refresh()
        {
        }

        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
        }

        public void StartCommunication() { this.vm.StartCommunication(); }

        #endregion IPageView
    }
}
