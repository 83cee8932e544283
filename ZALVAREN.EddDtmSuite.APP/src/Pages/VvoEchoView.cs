/*
 * Builds the echo curve view: a toolbar with refresh, zoom-fit and settings buttons above a grid
 * holding the curve control and the settings panel, and forwards the page view model's curve
 * updates to the curve control. Automatic refresh runs through the device scheduler as a job with
 * Id "EchoCurve" that calls OnAutoRefresh. The job is registered when communication starts, on
 * resume, or when the setting is switched on. Each OnAutoRefresh stores the current settings plus
 * zoom and offsets in the device model, and StartCommunication reads them back to restore the
 * view. The page stays disabled until ReadDataFromDevice finishes with the page still open.
 */
using Xamarin.Forms;
using System;
using NGraphics;
using System.Threading.Tasks;
using JalvaVio.App.View.Core;
using CyraRen;
using ZALVAREN.EddDtmSuite.APP.Model;
using static ZALVAREN.EddDtmSuite.APP.Pages.EchoCurvePageViewModel;
using Xamarin.Essentials;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Turns 0–255 byte channels into the 0.0–1.0 doubles NGraphics expects, e.g. 128 becomes about
    /// 0.502. Xamarin.Forms colors already hold 0–1 components, so those are passed through
    /// unchanged.
    /// </summary>
    public class ColorConverter
    {
        public static NGraphics.Color GetColorARGB(byte A, byte R, byte G, byte B)
        {
            // FromRGB takes alpha as the last argument, so A moves from first to last position
            // here.
            return NGraphics.Color.FromRGB(R / 255.0, G / 255.0, B / 255.0, A / 255.0);
        }

        public static NGraphics.Color GetColorRGB(byte R, byte G, byte B)
        {
            return NGraphics.Color.FromRGB(R / 255.0, G / 255.0, B / 255.0, 1.0);
        }

        public static NGraphics.Color GetColor(Xamarin.Forms.Color color)
        {
            return NGraphics.Color.FromRGB(color.R, color.G, color.B, color.A);
        }

        /// <summary>
        /// The color's own alpha is ignored and replaced by the given value.
        /// </summary>
        public static NGraphics.Color GetColorAlpha(Xamarin.Forms.Color color, double Alpha)
        {
            return NGraphics.Color.FromRGB(color.R, color.G, color.B, Alpha);
        }
    }


    /// <summary>
    /// Die Klasse EchoCurvePage (Echo Blick) stellt das Echo-Signal einer Füllstandsmessung dar.
    /// </summary>
    public class EchoCurvePage : ContentView, IPageView
    {
        /// <summary>
        /// Gibt an, ob die Seite geschlossen ist.
        /// </summary>
        private bool IsClosed => vm.IsCancelled;
        
       

        /// <summary>
        /// Das ViewModel der Echo-Blick-Seite
        /// </summary>
        EchoCurvePageViewModel vm;
        /// <summary>
        /// Das ViewModel der Echo-Blick-Ansicht
        /// </summary>
        EchoCurveControlViewModel vmEchoView;
        /// <summary>
        /// Der View Controller
        /// </summary>
        private ISplitViewController parametrizationViewController;
        /// <summary>
        /// Implementierung einer MessageBox
        /// </summary>
        private IMessageBox messageBox;

        /// <summary>
        /// Instanz der Echo-Blick-Darstellung.
        /// </summary>
        private EchoCurveControlView echoView;
        /// <summary>
        /// Datenmodell des Echo-Signals.
        /// </summary>
        private DeviceDataModel dm;

        /// <summary>
        /// Gibt an, ob es sich um ein P3 handelt.
        /// </summary>
        private bool isP3;

        /// <summary>
        /// Gibt an, ob das Optionspanel sichtbar ist.
        /// </summary>
        private bool toolsPanelIsExpanded = false;

        /// <summary>
        /// Definition des Optionspanels.
        /// </summary>
        private EchoCurveSettingsPanel optionsPanel;


        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="model">ViewModel der Echo-Blick-Seite</param>
        /// <param name="parametrizationViewController">View Controller</param>
        public EchoCurvePage(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            // Enabled only at the end of ReadDataFromDevice, so the user cannot interact before
            // the first read.
            this.IsEnabled = false;
            this.parametrizationViewController = parametrizationViewController;
            // Both casts yield null if the controller or model is of another type. The model must
            // be an EchoCurvePageViewModel, because vm is dereferenced right below.
            this.messageBox = parametrizationViewController as IMessageBox;
            vm = model as EchoCurvePageViewModel;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 0, 0, 4);
            this.BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationPageBackgroundColor;

            // The shared device model supplies the scheduler, the platform context and the curve
            // settings stored between visits.
            dm = DeviceDataModel.DeviceModel;
            isP3 = dm.Context.Plattform == "P3";

            EchoCurveSettingsViewModel vmSettings = vm.SettingsVm;
            // Hidden at start; only the settings button toggles it.
            optionsPanel = new EchoCurveSettingsPanel(vmSettings) { IsVisible = false };

            Image settingsButton = new Image() { Source = DtmPicturesLib.GetImage("Misc.settings.png"), WidthRequest = 32, IsVisible = true };

            TapGestureRecognizer tapSettings = new TapGestureRecognizer();

			// The curve control and the panel sit in the same grid cell, with the panel added
			// last. On non-phone idioms the two swap visibility. On phones the curve control stays
			// visible and the panel is simply shown over it.
			tapSettings.Command = new Command(() => {
				// Visibility changes are dispatched to the main thread through ThreadHelper.
				ThreadHelper.BeginInvokeOnMainThread(() => {

					if (toolsPanelIsExpanded)
					{
						toolsPanelIsExpanded = false;
						optionsPanel.IsVisible = false;
						if (Device.Idiom != TargetIdiom.Phone)
							echoView.IsVisible = true;
					}
					else
					{
						toolsPanelIsExpanded = true;
						optionsPanel.IsVisible = true;
						if (Device.Idiom != TargetIdiom.Phone)
							echoView.IsVisible = false;
					}
				});

			});
			settingsButton.GestureRecognizers.Add(tapSettings);

            Image unzoomButton = new Image() { Source = DtmPicturesLib.GetImage("Misc.ZoomFit.png"), WidthRequest = 32, IsVisible = true };

            // Resets zoom on the control's view model; does nothing if that view model is null.
            unzoomButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => {
                if (vmEchoView != null)
                    vmEchoView.UnZoom();
            })
            });


            // Visibility follows the view model's IsRefreshVisible through a binding whose context
            // is vm.
            Image refreshButton = new Image() { Source = DtmPicturesLib.GetImage("Misc.refresh.png"), WidthRequest = 32, BindingContext = vm };
            refreshButton.SetBinding(Image.IsVisibleProperty, "IsRefreshVisible");
            refreshButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { Refresh(); }) });

            // The blank label expands to fill the row, pushing the settings button to the right
            // edge.
            StackLayout settingslayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 3,
                Spacing = 12,
                Children ={ refreshButton, unzoomButton,new Label() { Text = "  ", HorizontalOptions = LayoutOptions.FillAndExpand }, settingsButton},
            };

            echoView = new EchoCurveControlView(dm) { VerticalOptions = LayoutOptions.FillAndExpand,HorizontalOptions= LayoutOptions.FillAndExpand };


            var mainStack = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions=LayoutOptions.FillAndExpand,
                Children =
                {
                   settingslayout, 
                   new Grid()
                   {
                       VerticalOptions= LayoutOptions.FillAndExpand,
                       HorizontalOptions=LayoutOptions.FillAndExpand,
                       Children =
                       {
                          echoView, 
                          optionsPanel
                       }
                   },
                },
            };

            Content = mainStack;


            // Cached so that UpdateGraphic and the zoom-fit button reach the control's view model
            // directly.
            vmEchoView = echoView.vm;

            // Each curve update is dropped once the page is closed. When automatic refresh is off,
            // the reader is unregistered after the update, so it stays registered only while
            // automatic refresh is active.
            vm.EchoCurveUpdate += rq =>
            {
                if (IsClosed)
                    return;
                UpdateGraphic(rq);
                if (!vmSettings.IsAutomaticEchoCurveRefreshActive)
                {
                    dm.Scheduler.UnRegisterDynValReader(true);
                }
            };

            // Switching automatic refresh on registers the "EchoCurve" job running OnAutoRefresh.
            // Switching it off unregisters with false, whereas the update handler and
            // PrepareToRelease pass true.
            vmSettings.IsAutomaticEchoCurveRefreshActiveChanged += active => {
                if (active)
                {
                    dm.Scheduler.RegisterDynValReader(new CommunicationJob() { ExecuteJob = c => OnAutoRefresh(c), Id = "EchoCurve" });
                } else 
                {
                    dm.Scheduler.UnRegisterDynValReader(false);
                }
            };
        }
        /// <summary>
        /// Initialisierung: Setzt die Eventhandler für die MessageBox.
        /// </summary>
        public void Initialize()
        {
            // Routes the view model's info messages to the controller's message box; messageBox is
            // null if the controller does not implement IMessageBox.
            vm.InfoMessage = (t, m) => messageBox.InfoMessage(t, m);
        }
        /// <summary>
        /// Liest Daten vom Gerät.
        /// </summary>
        public async Task ReadDataFromDevice()
        {
            // The full read runs on a worker thread between Pause and Resume of the scheduler.
            dm.Scheduler.Pause();
            await Task.Run(()=>vm.ReadDataFromDevice(false));
            dm.Scheduler.Resume();
            // The panels are initialised and the page enabled only if it was not closed during the
            // read; the curve control receives the settings view model.
            if (!IsClosed)
            {
                EchoCurveSettingsViewModel vmSettings = vm.SettingsVm;
                optionsPanel.Init();
                echoView.Init(vmSettings);
                IsEnabled = true;
            }
        }
        /// <summary>
        /// Kommunikation starten
        /// </summary>
        public void StartCommunication()
        {
            if (!IsClosed)
            {
                // Registers the automatic reader only if that setting is active.
                if (vm.SettingsVm.IsAutomaticEchoCurveRefreshActive)
                {
                    dm.Scheduler.RegisterDynValReader(new CommunicationJob() { ExecuteJob = c=>OnAutoRefresh(c), Id = "EchoCurve" });
                }

                // After showing the stored curve, restores the zoom scales and offsets saved by
                // the last OnAutoRefresh and redraws. Nothing is restored if no settings were
                // stored or they are of another type.
                vm.ShowStoredCurve();
                if (echoView != null && echoView.vm != null)
                {
                    var settings =  dm.StoredEchoCurveSettings as EchoCurvePageViewModel.Settings;
                    if(settings != null)
                    {
                        echoView.vm.ZoomScaleX = settings.ZoomScaleX;
                        echoView.vm.ZoomScaleY = settings.ZoomScaleY;
                        echoView.vm.ZoomScaleY2 = settings.ZoomScaleY2;
                        echoView.vm.OffsetX = settings.OffsetX;
                        echoView.vm.OffsetY = settings.OffsetY;
                        echoView.vm.OffsetY2 = settings.OffsetY2;
                        echoView.Update();
                    }
                }
            }
        }
        /// <summary>
        /// Automatisierte Update-Funktion.
        /// </summary>
        public bool OnAutoRefresh(System.Threading.CancellationTokenSource cancel)
        {
            // Während eines Uploads nicht aktualisieren
            if (vm.CurveUploadIsRunning)
                return false;
            // Reached only when no upload is running; during an upload the method returns false at
            // once.
            vm.Refresh();            
            if (echoView != null && echoView.vm != null)
            {
                // A fresh snapshot each time. The settings view model fills its part (skipped if
                // SettingsVm is null), then the control's zoom scales and offsets for X, Y and the
                // second Y axis are copied in.
                var settings = new Settings();
                vm.SettingsVm?.GetSettings(settings);
                settings.ZoomScaleX = echoView.vm.ZoomScaleX;
                settings.ZoomScaleY = echoView.vm.ZoomScaleY;
                settings.ZoomScaleY2 = echoView.vm.ZoomScaleY2;
                settings.OffsetX = echoView.vm.OffsetX;
                settings.OffsetY = echoView.vm.OffsetY;
                settings.OffsetY2 = echoView.vm.OffsetY2;
                // Stored on the shared device model so a later StartCommunication can restore the
                // same view.
                dm.StoredEchoCurveSettings = settings;
            }
            // True only while the page is open and the device is connected.
            return !IsClosed && DeviceDataModel.DeviceModel.IsConnected;
        }

        /// <summary>
        /// Anzeige des Entsperr-Dialoges.
        /// </summary>
        /// <param name="isParameterEditRequest"></param>
        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
        }

        /// <summary>
        /// Aktualisiert den Echoblick.
        /// </summary>
        public void Refresh()
        {
            // Runs one refresh on a worker thread without awaiting it; the boolean result is
            // discarded.
            Task.Run(() => OnAutoRefresh(new System.Threading.CancellationTokenSource()));
        }

        /// <summary>
        /// Cancel
        /// </summary>
        public void OnCancel() 
        { 
        }

        /// <summary>
        /// Resume
        /// </summary>
        public void OnResume()
        {
            // Re-registers the automatic "EchoCurve" job when that setting is active.
            if (vm.SettingsVm.IsAutomaticEchoCurveRefreshActive)
            {
                dm.Scheduler.RegisterDynValReader(new CommunicationJob() { ExecuteJob = c => OnAutoRefresh(c), Id = "EchoCurve" });
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // iOS only: after each size allocation, the curve control's height is set to its
            // parent's height minus 2 on the main thread, e.g. a 500-unit grid gives 498.
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
            {
				ThreadHelper.BeginInvokeOnMainThread(() => {
					if (echoView != null)
					{
						View p = echoView.Parent as View;
						if (p != null)
						{
							echoView.HeightRequest = p.Height - 2;
						}
					}
				});
            }

        }

        /// <summary>
        /// Bereitet die Freigabe vor.
        /// </summary>
        public void PrepareToRelease()
        {
            // Cleared first, so the null checks in the iOS size callback, StartCommunication and
            // OnAutoRefresh skip the control from now on.
            echoView = null;
            StackLayout a = Content as StackLayout;
            if (a != null)
                a.Children.Clear();

            Content = null;

            // Removes the automatic reader so the scheduler no longer calls into this page.
            dm.Scheduler.UnRegisterDynValReader(true);
        }

        /// <summary>
        /// Passes the update request object to the control's view model; ignored if that view model
        /// was never obtained.
        /// </summary>
        private void UpdateGraphic(System.Object rq)
        {
            if(vmEchoView != null)
                vmEchoView.EchoCurveUpdate(rq);
        }
    }
}
