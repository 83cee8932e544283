/*
 * Loads device information and order texts from the diagnostics view model and shows them on a
 * phone page. The constructor binds the page to the view model and then starts a background task.
 * The task reads device data only if none is loaded, fills and sizes the list on the main thread,
 * then reads order texts while a progress bar tracks the read, and finally turns the texts into
 * rows. Leaving the page cancels the diagnosis communication.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using ZALVAREN.APP.ServiceInterface;
using NormeBex.View.ViewModel.DIG;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JalvaVio.App.View.Core.ThreadHelper;
using ZalvarenViewCell = Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;

namespace NormeBex.View.View.DIG.Phone
{
    public partial class DiagnosticsDeviceInfoPagePhone
    {
        public DiagnosticsDeviceInfoPagePhone(DiagnosticsViewModel diagnosticsViewModel)
        {
InitializeComponent();
            ViewModel = diagnosticsViewModel;
            BindingContext = ViewModel;
            // The reads run on a thread-pool task, so the constructor returns without waiting for
            // them; every UI change inside the task is posted back with BeginInvokeOnMainThread.
            Task.Run(() =>
            {
                // Data the shared view model already holds is reused, so opening the page again
                // skips the device read.
                if (ViewModel.DiagnosticsDeviceInformation == null)
                {
                    ViewModel.ReadDeviceInformation();
                }

                BeginInvokeOnMainThread(() =>
                {
                    LvDeviceInfos.ItemsSource = ViewModel.DiagnosticsDeviceInformationAsList;
                    LvDeviceInfos.IsVisible = true;
                    if (ViewModel.DiagnosticsDeviceInformationAsList != null &&
                        ViewModel.DiagnosticsDeviceInformationAsList.Count() > 0)
                    {
                        // The height is entry count times the fixed row height: 8 entries at a row
                        // height of 40 give 320, so the list fits its rows; a null or empty list
                        // gets a fixed 400.
                        LvDeviceInfos.HeightRequest = ViewModel.DiagnosticsDeviceInformationAsList.Count() *
                                                      ZalvarenViewCell.ZalvarenViewCellSubDetail.RowHeight;
                    }
                    else
                    {
                        LvDeviceInfos.HeightRequest = 400;
                    }

                    PbOrderTexts.Progress = 0.0;
                    PbOrderTexts.IsVisible = true;
                });

                if (ViewModel.OrderTexts == null)
                {
                    // The callback's value is divided by 100 to fit the bar's 0 to 1 range, so 45
                    // becomes 0.45; each update is posted to the main thread because the read is
                    // running on the background task.
                    ViewModel.ReadOrderTexts(i => BeginInvokeOnMainThread( () => PbOrderTexts.Progress = i / 100.0));
                }

                BeginInvokeOnMainThread(() =>
                {
                    PbOrderTexts.IsVisible = false;
                    ShowAllOrderTexts();
                });
            });

            // The status bar is added on the constructor's own thread, apart from the background
            // task; the view model builds it from the page and its root layout.
            SlStatusBarContainer.Children.Add(ViewModel.GenerateStatusBarView(this, RlRoot));
        }
        public DiagnosticsViewModel ViewModel { get; set; }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Cancels communication that may still be running, including reads started by the
            // constructor's task.
            ViewModel.Diagnosis.CancelCommunication();
        }

        /// <summary>
        /// Appends one block per order text: characteristic, value and a separator line. The
        /// container is not cleared first, so a second call adds the rows again. Nothing is added
        /// when OrderTexts is null.
        /// </summary>
        public void ShowAllOrderTexts()
        {
            if (ViewModel.OrderTexts != null)
            {
                foreach (OrderText orderText in ViewModel.OrderTexts)
                {
                    StackLayout stackLayout = new StackLayout
                    {
                        Padding = new Thickness(10, 5, 10, 5),
                        Children =
                        {
                            new Label{Text = orderText.Characteristic, Style = ZalvarenLabelStyles.TableCellStyle},
                            new Label{Text = orderText.Value, Style = ZalvarenLabelStyles.TableCellDetailStyle},
                            new BoxView{Style = ZalvarenBoxViewStyles.BoxViewTableCellSeparator},
                        }
                    };
                    SlOrderTextsContainer.Children.Add(stackLayout);
                }
            }
        }
    }
}
