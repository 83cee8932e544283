/*
 * Shows an echo curve with a settings panel over it on a phone page. The constructor builds the
 * settings panel, its scroll view, the curve view and the status bar in code. It hands the curve
 * view's own view model to the shared diagnostics view model, places every view in a relative
 * layout and wires the three icons to view model commands. Bindings with the view model as source
 * show or hide the curve and the settings. On disappearing, the page clears ShowEchoCurve and
 * cancels communication.
 */
using Zalvaren.App.View.Core;
using ZALVAREN.EddDtmSuite.APP;
using ZALVAREN.EddDtmSuite.APP.Pages;
using NormeBex.View.ViewModel.DIG;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.DIG.Phone
{
    public partial class DiagnosticsEchoCurvePagePhone
    {
        /// <summary>
        /// These views are created in code rather than in XAML, so SetUpConstraints must add them
        /// to the layout for them to appear.
        /// </summary>
        private readonly EchoCurveControlView _echoView;
        private readonly ScrollView _settingsPanelScrollView;
        private readonly StatusBarView _statusBar;
        public DiagnosticsEchoCurvePagePhone(DiagnosticsViewModel diagnosticsViewModel)
        {
            InitializeComponent();
            ViewModel = diagnosticsViewModel;
            var settingsPanel = new EchoCurveSettingsPanel(ViewModel.VmSettings);
            _settingsPanelScrollView = new ScrollView();
            // The explicit binding source makes visibility follow ShowEchoCurveSettings, which
            // ToggleEchoCurveSettingsCommand changes, even before BindingContext is set.
            _settingsPanelScrollView.SetBinding(IsVisibleProperty, new Binding(nameof(DiagnosticsViewModel.ShowEchoCurveSettings), source: ViewModel));
            _echoView = new EchoCurveControlView(ViewModel.Diagnosis);
            _echoView.SetBinding(IsVisibleProperty, new Binding(nameof(DiagnosticsViewModel.EchoCurveVisibility), source: ViewModel));
            // Storing the curve view's view model lets the shared view model push curve data to
            // it, as EchoCurveUpdate does below.
            ViewModel.VmEchoViewModel = _echoView.vm;
            // The status bar has to exist before SetUpConstraints runs, because that method places
            // it at the top.
            _statusBar = ViewModel.GenerateStatusBarView(this, RlContainer);
            SetUpConstraints();
            BindingContext = ViewModel;

            // Set true while the page is shown and false again in OnDisappearing.
            ViewModel.ShowEchoCurve = true;

            ImgSettings.GestureRecognizers.Add(new TapGestureRecognizer
                                              {
                                                  Command = ViewModel.ToggleEchoCurveSettingsCommand
                                              });
                       
            ImgUnZoom.GestureRecognizers.Add(new TapGestureRecognizer
                                            {
                                                    Command = ViewModel.UnZoomEchoCurveCommand
                                            });
            ImgRefreshEchoCurve.GestureRecognizers.Add(new TapGestureRecognizer
                                                      {
                                                          Command = ViewModel.RefreshEchoCurveCommand
                                                      });
            // The panel is initialized before it becomes the scroll view's content, and the curve
            // view is initialized with the same settings object.
            settingsPanel.Init();
            _settingsPanelScrollView.Content = settingsPanel;
            _echoView.Init(ViewModel.VmSettings);
            // Diagram data left from an earlier read is drawn at once instead of waiting for a
            // refresh.
            if (ViewModel.EchoDiagramData != null)
            {
                ViewModel.VmEchoViewModel.EchoCurveUpdate(ViewModel.EchoDiagramData);
            }

            
        }
        public DiagnosticsViewModel ViewModel { get; set; }

        protected override void OnDisappearing()
        {
            // The flag is cleared and communication cancelled before the base handler runs.
            ViewModel.ShowEchoCurve = false;
            ViewModel.CancelCommunication();

            base.OnDisappearing();
        }

        /// <summary>
        /// Stacks the views from the top: status bar (0 to 22), shadow (22 to 27), header 10 below
        /// the shadow, and the curve container filling the rest. For a 600-high page the header
        /// starts at 37, the container at 37+22+5=64, and the container is 600-64=536 high.
        /// </summary>
        public void SetUpConstraints()
        {
            RlContainer.Children.Add(_statusBar, Constraint.Constant(0), Constraint.Constant(0),
                                Constraint.RelativeToParent(layout => layout.Width),
                                Constraint.Constant(22));

            RlContainer.Children.Add(ImgGradientShadow, Constraint.Constant(0), Constraint.Constant(22),
        Constraint.RelativeToParent(layout => layout.Width),
        Constraint.Constant(5));

            RlContainer.Children.Add(LbHeader, Constraint.Constant(15),
                                Constraint.RelativeToView(ImgGradientShadow,
                                                          (layout, view) => view.Y + view.Height + 10),
                                Constraint.RelativeToParent(layout => layout.Width - 15 - 15),
                                Constraint.Constant(22));



            RlContainer.Children.Add(RlEchoCurveContainer, Constraint.Constant(0),
                                Constraint.RelativeToView(LbHeader,
                                                          (layout, view) => view.Y + view.Height + 5),
                                Constraint.RelativeToParent(layout => layout.Width),
                                Constraint.RelativeToView(LbHeader,
                                                          (layout, view) => layout.Height - (view.Y +
                                                                                             view.Height + 5)));

            // Inside the container, a 5-high progress bar sits on top and the curve fills the
            // rest. The settings scroll view covers the curve with 10 inset on each side; added
            // later, it draws above the curve.
            RlEchoCurveContainer.Children.Add(PbEchoCurve, Constraint.Constant(0),
        Constraint.Constant(0),
        Constraint.RelativeToParent(layout => layout.Width),
        Constraint.Constant(5));


            RlEchoCurveContainer.Children.Add(_echoView, Constraint.Constant(0), Constraint.Constant(5),
                                Constraint.RelativeToParent(layout => layout.Width),
                                Constraint.RelativeToParent(layout => layout.Height - 5));

            RlEchoCurveContainer.Children.Add(_settingsPanelScrollView, Constraint.Constant(10), Constraint.Constant(5),
                                Constraint.RelativeToParent(layout => layout.Width - 20),
                                Constraint.RelativeToParent(layout => layout.Height - 5));

            // The icon row hangs below the shadow at Y 27, each icon 30 by 30. Settings sits 15
            // from the right edge. For a 400-wide page, settings is at 355, refresh at
            // 355-30-45=280 and unzoom at 280-75=205.
            RlContainer.Children.Add(this.ImgSettings,
                                Constraint.RelativeToParent(layout => (layout.Width -
                                                                       this.ImgSettings.Width - 15)),
                                Constraint.RelativeToView(ImgGradientShadow,
                                                          (layout, view) => view.Y + view.Height),
                                Constraint.Constant(30),
                                Constraint.Constant(30));

            RlContainer.Children.Add(ImgRefreshEchoCurve,
                                     Constraint.RelativeToView(ImgSettings, (layout, view) => view.X - view.Width - 45),
                                     Constraint.RelativeToView(ImgSettings,
                                                               (layout, view) => view.Y),
                                     Constraint.Constant(30),
                                     Constraint.Constant(30));

            // The busy indicator takes exactly the same position and size as the refresh icon.
            RlContainer.Children.Add(AiBusy,
                                     Constraint.RelativeToView(ImgSettings, (layout, view) => view.X - view.Width - 45),
                                     Constraint.RelativeToView(ImgSettings,
                                                               (layout, view) => view.Y),
                                     Constraint.Constant(30),
                                     Constraint.Constant(30));

            RlContainer.Children.Add(ImgUnZoom,
                                     Constraint.RelativeToView(ImgRefreshEchoCurve, (layout, view) => view.X - view.Width - 45),
                                     Constraint.RelativeToView(ImgRefreshEchoCurve,
                                                               (layout, view) => view.Y),
                                     Constraint.Constant(30),
                                     Constraint.Constant(30));

        }
    }
}
