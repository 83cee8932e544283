/*
 * Tablet page in Xamarin.Forms that shows device diagnostics as switchable tabs: measurements,
 * echo curve, states, events and device information, plus serial-number search in debug
 * environments. The constructor binds the injected view model, builds the echo curve view and its
 * settings panel, and wires the tap gestures. It positions every view in the RlContainer relative
 * layout through constraints. It then reads the initial values on a background task and redoes the
 * button and measurement layout on the main thread once they arrive. Each tab handler sets one
 * Show flag and its button style active and clears the rest, then loads that tab's data once, off
 * the UI thread, marshalling results back through ThreadHelper. Status bar refreshing follows app
 * sleep and resume, and stops when a page of this type is popped.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP;
using ZALVAREN.EddDtmSuite.APP.Pages;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.SerialNumberSearch.Contracts.Enums;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.SerialNumberSearch.View.View;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using JalvaVio.App.View.Core;
using NormeBex.Contracts.MENU.Interfaces;
using NormeBex.View.ViewModel.DIG;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using View = Xamarin.Forms.View;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.SerialNumberSearch.Contracts.DataObjects;
using Zalvaren.App.View.Core;

namespace NormeBex.View.View.DIG.Tablet
{
	/// <summary>
	/// Shows the diagnostics of the device.
	/// </summary>
	public partial class DiagnosticsMainPage : ContentPage
	{
		/// <summary>
		/// Echo curve view built around the view model's Diagnosis; its vm is handed to the view
		/// model in the constructor.
		/// </summary>
		private readonly EchoCurveControlView _echoView;
		private readonly ILocalizationManager _localizer;
		/// <summary>
		/// Wraps the echo curve settings panel; its visibility is bound to ShowEchoCurveSettings
		/// and it overlays the echo view in the same rectangle.
		/// </summary>
		private readonly ScrollView _settingsPanelScrollView;

		/// <summary>
		/// Status bar produced by the view model; it must exist before SetUpConstraints, which pins
		/// it to the top 22 pixels.
		/// </summary>
		private readonly StatusBarView _statusBar;
		/// <summary>
		/// Read in the layout methods to decide whether the serial search container and Btn6 are
		/// placed; the same check is made for the contact toolbar item.
		/// </summary>
		private readonly IAppConfiguration _appConfiguration;
		/// <summary>
		/// Whether the side panel SlSettingsContainer is on screen; it is toggled by the settings
		/// tap outside the echo curve tab and reset by HideSettings, and SetUpSettingsConstraints
		/// reads it to place the panel.
		/// </summary>
		private bool _settingsAreVisible;

		/// <summary>
		/// Initializes a new instance of the <see cref="DiagnosticsMainPage"/> class.
		/// </summary>
		public DiagnosticsMainPage(DiagnosticsViewModel diagnosticsViewModel)
		{
			// Builds the XAML-declared controls first, because every later step refers to them by
			// field name.
			InitializeComponent();
			_appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();

			// The view model is assigned before any binding, status bar or layout step, since all
			// of them read it.
			ViewModel = diagnosticsViewModel;
			BindingContext = ViewModel;

			var settingsPanel = new EchoCurveSettingsPanel(ViewModel.VmSettings);
			_settingsPanelScrollView = new ScrollView();
			// The binding names the view model as its explicit source, so it still works after
			// BindingContext changes.
			_settingsPanelScrollView.SetBinding(IsVisibleProperty, new Binding(nameof(ViewModel.ShowEchoCurveSettings), source: ViewModel));

			_echoView = new EchoCurveControlView(ViewModel.Diagnosis);
			_echoView.SetBinding(IsVisibleProperty, new Binding(nameof(ViewModel.EchoCurveVisibility), source: ViewModel));

			// Stores the echo view's vm on the view model so that view model commands such as
			// unzoom and refresh can reach the echo curve.
			ViewModel.VmEchoViewModel = _echoView.vm;
			
			// RlContainer is passed in so the status bar is generated against the page's root
			// layout.
			_statusBar = ViewModel.GenerateStatusBarView(this, RlContainer);

			// PagePopped is a shared navigation event, so this handler holds a reference to the
			// page until OnPagePopped removes it.
			Ioc.Current.GetInstance<IMainNavigation>().PagePopped += OnPagePopped;

			// App sleep and resume come through the Diagnosis object and are unsubscribed together
			// with PagePopped.
			ViewModel.Diagnosis.OnAppSleep += OnSleep;
			ViewModel.Diagnosis.OnAppResume += OnResume;

			// Runs before _localizer is assigned, which is fine because only the tab button
			// handlers use it.
			SetUpConstraints();

			_localizer = Ioc.Current.GetInstance<ILocalizationManager>();

			// ItemSelected EventHandler for the DiagnosticsValueGroups list
			LvDiagnosticValueGroups.ItemSelected += (sender, args) =>
			{
				// Setting SelectedItem to null below raises ItemSelected again with a null item;
				// the type pattern drops that second call.
				if (args.SelectedItem is DiagnosticValueGroup diagnosticValueGroup)
				{
					ViewModel.SelectedDiagnosticValueGroup = diagnosticValueGroup;
					// The page is pushed on the main thread. It receives the whole view model,
					// which already holds the chosen group.
					ThreadHelper.BeginInvokeOnMainThread(() =>
					{
						var diagnosticsDescriptionValuePage = new DiagnosticsDescriptionValuePage(ViewModel);
						Navigation.PushAsync(diagnosticsDescriptionValuePage);
					});
				}
				// Clearing the selection lets the same group be tapped again and open its page a
				// second time.
				LvDiagnosticValueGroups.SelectedItem = null;
			};

			_settingsAreVisible = false;

			// Button click events
			var tapSettings = new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					// On the echo curve tab, the settings icon toggles the bound echo curve
					// settings overlay. On the other tabs it slides SlSettingsContainer in or out
					// by re-adding it with new constraints, and ForceLayout applies them at once.
					if(ViewModel.ShowEchoCurve)
					{
						ViewModel.ToggleEchoCurveSettings();
					}
					else
					{
						_settingsAreVisible = !_settingsAreVisible;
						SetUpSettingsConstraints();
						RlContainer.ForceLayout();
					}
				})
			};

			ImgSettings.GestureRecognizers.Add(tapSettings);

			var tapRefreshMeasurements = new TapGestureRecognizer
			{
				Command = ViewModel.RefreshDiagnosticMeasurementsCommand
			};
			ImgRefreshMeasurements.GestureRecognizers.Add(tapRefreshMeasurements);

			var tapRefreshEvents = new TapGestureRecognizer
			{
				Command = new Command(() => RefreshDiagnosticsEventsButtonPressed(null, null))
			};
			ImgRefreshEvents.GestureRecognizers.Add(tapRefreshEvents);

			var tapUnZoom = new TapGestureRecognizer
			{
				Command = ViewModel.UnZoomEchoCurveCommand
			};
			ImgUnZoom.GestureRecognizers.Add(tapUnZoom);

			var tapEchoCurveRefresh = new TapGestureRecognizer
			{
				Command = ViewModel.RefreshEchoCurveCommand
			};
			ImgRefreshEchoCurve.GestureRecognizers.Add(tapEchoCurveRefresh);

			// HasSettings stays false until ReadMainPageInitialValues finishes on a worker thread.
			ViewModel.HasSettings = false;
			Task.Run(() =>
			{
				ViewModel.ReadMainPageInitialValues();
				ViewModel.HasSettings = true;
				// Button widths depend on DiagnosticsDeviceInformation and the measurement layout
				// on the selected descriptors, both known only after the read, so both layouts are
				// rebuilt here on the main thread. Status bar refreshing starts only after this
				// point.
				ThreadHelper.BeginInvokeOnMainThread(() =>
				{
					SetUpButtonConstraints();
					SetUpMeasurementConstraints();
					RlContainer.ForceLayout();
					RlContainer.ForceLayout();
					ViewModel.StartAutomaticStatusBarInfoRefreshing();
				});
			});

			// Additional customizations
			settingsPanel.Init();
			// The panel is initialised before it becomes the scroll view's content. The echo view
			// is initialised with the same VmSettings the panel was built from.
			_settingsPanelScrollView.Content = settingsPanel;
			_echoView.Init(ViewModel.VmSettings);

			// Only display zalvaren support Button on debug
			if (Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.EnvironmentType ==
			    EnvironmentType.Debug)
			{
				// Toolbar item shown only in the Debug environment; it opens a contact view for
				// the connected device's serial number.
				var tapContact = new ToolbarItem(null, "MainMenuIconKontakt", () =>
				{
					ThreadHelper.BeginInvokeOnMainThread(() =>
					{
						Navigation.PushAsync(
							Ioc.Current.GetInstance<IContactViewHelper>().CreateContactView(ViewModel
								.DiagnosticsDeviceInformation.SerialNumber));
					});
				}, ToolbarItemOrder.Primary, 0);
				ToolbarItems.Add(tapContact);
			}
		}

		/// <summary>
		/// Resumes the status bar refresh that OnSleep stopped.
		/// </summary>
		private void OnResume()
		{
			ViewModel.StartAutomaticStatusBarInfoRefreshing();
		}

		/// <summary>
		/// Stops status bar refreshing while the app sleeps; OnResume starts it again.
		/// </summary>
		private void OnSleep()
		{
			ViewModel.StopAutomaticStatusBarInfoRefreshing();
		}

		/// <summary>
		/// PagePopped fires for every page, so the check filters by type; popping any
		/// DiagnosticsMainPage instance runs the cleanup. All three subscriptions made in the
		/// constructor are removed, and then OnClose stops the running refreshes.
		/// </summary>
		private void OnPagePopped(Page page)
		{
			if (page is DiagnosticsMainPage)
			{
				Ioc.Current.GetInstance<IMainNavigation>().PagePopped -= OnPagePopped;
				
				ViewModel.Diagnosis.OnAppSleep -= OnSleep;
				ViewModel.Diagnosis.OnAppResume -= OnResume;

				OnClose();
			}
		}

		/// <summary>
		/// Gets or sets the view model.
		/// </summary>
		/// <value>
		/// The view model.
		/// </value>
		public DiagnosticsViewModel ViewModel
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the SerialNumberSearch Results.
		/// </summary>
		/// <value>
		/// The View.
		/// </value>
		public SerialNumberResultListView SerialNumberSearchResults { get; set; }

		/// <summary>
		/// Gets or sets the SerialNumberSearch Details
		/// </summary>
		/// <value>
		/// The view.
		/// </value>
		public SerialNumberDetailContentView SerialNumberDetailContent { get; set; }
		
		/// <summary>
		/// Vertical stack with a parent width W: status bar at 0 to 22, shadow at 22 to 27, header
		/// at 37 to 59, tab content from 64. Each tab container starts at x 15 and is
		/// SlSettingsContainer.X - 30 wide, so it is W - 30 with the side panel hidden and W - 365
		/// with it shown. Its height is Btn1.Y - 79; with a parent height of 800 and 40-pixel
		/// buttons, Btn1.Y is 745 and the content is 666 high.
		/// </summary>
		public void SetUpConstraints()
		{
			// StatusBarControlView
			RlContainer.Children.Add(_statusBar,
								xConstraint: Constraint.Constant(0),
								yConstraint: Constraint.Constant(0),
								widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
								heightConstraint: Constraint.Constant(22));

			// Gradient shadow
			RlContainer.Children.Add(ImgGradientShadow,
								xConstraint: Constraint.Constant(0),
								yConstraint: Constraint.Constant(22),
								widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
								heightConstraint: Constraint.Constant(5));

			// Header
			RlContainer.Children.Add(LbHeader,
								xConstraint: Constraint.Constant(15),
								yConstraint: Constraint.RelativeToView(ImgGradientShadow, (layout, view) => view.Y + view.Height + 10),
								widthConstraint: Constraint.RelativeToParent(layout => layout.Width - 15 - 15),
								heightConstraint: Constraint.Constant(22));

			// AI
			RlContainer.Children.Add(AiBusy,
				xConstraint: Constraint.RelativeToParent(layout => layout.Width / 2 - AiBusy.Width / 2),
				yConstraint: Constraint.RelativeToView(ImgGradientShadow, (layout, view) => view.Y + view.Height),
				widthConstraint: Constraint.Constant(30),
				heightConstraint: Constraint.Constant(30));

			// Diagnostic Measurements
			RlContainer.Children.Add(RlMeasurementsContainer,
				xConstraint: Constraint.Constant(15),
				yConstraint: Constraint.RelativeToView(LbHeader, (layout, view) => view.Y + view.Height + 5),
				widthConstraint: Constraint.RelativeToView(SlSettingsContainer, (layout, view) => view.X - 30),
				heightConstraint: Constraint.RelativeToView(Btn1, (layout, view) => view.Y - 15 - (LbHeader.Y + LbHeader.Height + 5)));

			// At construction the descriptors are usually not read yet; the method is called again
			// after the initial values load.
			SetUpMeasurementConstraints();

			// Diagnostic EchoCurve
			RlContainer.Children.Add(RlEchoCurveContainer,
				xConstraint: Constraint.Constant(15),
				yConstraint: Constraint.RelativeToView(LbHeader, (layout, view) => view.Y + view.Height + 5),
				widthConstraint: Constraint.RelativeToView(SlSettingsContainer, (layout, view) => view.X - 30),
				heightConstraint: Constraint.RelativeToView(Btn1, (layout, view) => view.Y - 15 - (LbHeader.Y + LbHeader.Height + 5)));

			// The 5-pixel progress bar sits on top, and the echo view and the settings scroll view
			// share the space below it, 5 pixels down.
			RlEchoCurveContainer.Children.Add(PbEchoCurve,
			xConstraint: Constraint.Constant(0),
				yConstraint: Constraint.Constant(0),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
				heightConstraint: Constraint.Constant(5));

			RlEchoCurveContainer.Children.Add(_echoView,
				xConstraint: Constraint.Constant(0),
				yConstraint: Constraint.Constant(5),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
				heightConstraint: Constraint.RelativeToParent(layout => layout.Height - 5));

			RlEchoCurveContainer.Children.Add(_settingsPanelScrollView,
				xConstraint: Constraint.Constant(0),
				yConstraint: Constraint.Constant(5),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
				heightConstraint: Constraint.RelativeToParent(layout => layout.Height - 5));

			// Diagnostic States
			RlContainer.Children.Add(RlStateContainer,
				xConstraint: Constraint.Constant(15),
				yConstraint: Constraint.RelativeToView(LbHeader, (layout, view) => view.Y + view.Height + 5),
				widthConstraint: Constraint.RelativeToView(SlSettingsContainer, (layout, view) => view.X - 30),
				heightConstraint: Constraint.RelativeToView(Btn1, (layout, view) => view.Y - 15 - (LbHeader.Y + LbHeader.Height + 5)));

			// Diagnostic Events
			RlContainer.Children.Add(RlEventsContainer,
				xConstraint: Constraint.Constant(15),
				yConstraint: Constraint.RelativeToView(LbHeader, (layout, view) => view.Y + view.Height + 5),
				widthConstraint: Constraint.RelativeToView(SlSettingsContainer, (layout, view) => view.X - 30),
				heightConstraint: Constraint.RelativeToView(Btn1, (layout, view) => view.Y - 15 - (LbHeader.Y + LbHeader.Height + 5)));

			// GrEvents starts 5 pixels down to leave room for PbEventLogs. ShowEventProgressBar
			// and HideEventProgressBarAndRefreshData move it between y 5 and y 0.
			RlEventsContainer.Children.Add(GrEvents,
				xConstraint: Constraint.Constant(0),
				yConstraint: Constraint.Constant(5),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
				heightConstraint: Constraint.RelativeToParent(layout => layout.Height - 5));

			RlEventsContainer.Children.Add(PbEventLogs,
				xConstraint: Constraint.Constant(0),
				yConstraint: Constraint.Constant(0),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
				heightConstraint: Constraint.Constant(5));

			// Diagnostics DeviceInformation
			RlContainer.Children.Add(RlDeviceInfoContainer,
				xConstraint: Constraint.Constant(15),
				yConstraint: Constraint.RelativeToView(LbHeader, (layout, view) => view.Y + view.Height + 5),
				widthConstraint: Constraint.RelativeToView(SlSettingsContainer, (layout, view) => view.X - 30),
				heightConstraint: Constraint.RelativeToView(Btn1, (layout, view) => view.Y - 15 - (LbHeader.Y + LbHeader.Height + 5)));

			// The heading sits 15 pixels below the left info list, the order-text progress bar
			// sits under the heading, and LvDeviceInfosBottom fills whatever height remains below
			// them.
			RlDeviceInfoContainer.Children.Add(LbDeviceInfosBottom,
				xConstraint: Constraint.Constant(0),
				yConstraint: Constraint.RelativeToView(LvDeviceInfosLeft, (layout, view) => view.Y + view.Height + 15),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
				heightConstraint: Constraint.Constant(22));

			RlDeviceInfoContainer.Children.Add(PbOrderTexts,
				xConstraint: Constraint.Constant(0),
				yConstraint: Constraint.RelativeToView(LbDeviceInfosBottom, (layout, view) => view.Y + view.Height),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
				heightConstraint: Constraint.Constant(5));

			RlDeviceInfoContainer.Children.Add(LvDeviceInfosBottom,
				xConstraint: Constraint.Constant(0),
				yConstraint: Constraint.RelativeToView(LbDeviceInfosBottom, (layout, view) => view.Y + view.Height + 5),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
				heightConstraint: Constraint.RelativeToView(LbDeviceInfosBottom, (layout, view) => layout.Height - (view.Y + view.Height + 5)));
			
			// Diagnostic Serial Search
			if (_appConfiguration.CurrentBranchConfiguration.EnvironmentType == EnvironmentType.Debug)
			{
				// The serial search container takes the same rectangle as the other tabs but is
				// added only in the Debug environment.
				RlContainer.Children.Add(RlSerialSearchContainer,
					xConstraint: Constraint.Constant(15),
					yConstraint: Constraint.RelativeToView(LbHeader, (layout, view) => view.Y + view.Height + 5),
					widthConstraint: Constraint.RelativeToView(SlSettingsContainer, (layout, view) => view.X - 30),
					heightConstraint: Constraint.RelativeToView(Btn1, (layout, view) => view.Y - 15 - (LbHeader.Y + LbHeader.Height + 5)));

				RlSerialSearchContainer.Children.Add(SlSerialSearchContentContainer,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height));
			}

			// SettingsButton
			RlContainer.Children.Add(ImgSettings,
				xConstraint: Constraint.RelativeToParent(layout => layout.Width - ImgSettings.Width - 15),
				yConstraint: Constraint.RelativeToView(ImgGradientShadow, (layout, view) => view.Y + view.Height),
				widthConstraint: Constraint.Constant(30),
				heightConstraint: Constraint.Constant(30));

			// RefreshButton
			RlContainer.Children.Add(ImgRefreshMeasurements,
				xConstraint: Constraint.RelativeToView(ImgSettings, (layout, view) => view.X - view.Width - 45),
				yConstraint: Constraint.RelativeToView(ImgSettings, (layout, view) => view.Y),
				widthConstraint: Constraint.Constant(30),
				heightConstraint: Constraint.Constant(30));

			// ImgSettings is 15 pixels from the right edge. Both refresh icons are 75 pixels left
			// of it (width 30 plus 45), on top of each other, and ImgUnZoom is 75 pixels further
			// left. ImgRefreshEvents shares the settings icon's spot.
			RlContainer.Children.Add(ImgRefreshEchoCurve,
				xConstraint: Constraint.RelativeToView(ImgSettings, (layout, view) => view.X - view.Width - 45),
				yConstraint: Constraint.RelativeToView(ImgSettings, (layout, view) => view.Y),
				widthConstraint: Constraint.Constant(30),
				heightConstraint: Constraint.Constant(30));

			RlContainer.Children.Add(ImgUnZoom,
				xConstraint: Constraint.RelativeToView(ImgRefreshEchoCurve, (layout, view) => view.X - view.Width - 45),
				yConstraint: Constraint.RelativeToView(ImgRefreshEchoCurve, (layout, view) => view.Y),
				widthConstraint: Constraint.Constant(30),
				heightConstraint: Constraint.Constant(30));

			RlContainer.Children.Add(ImgRefreshEvents,
				xConstraint: Constraint.RelativeToParent(layout => layout.Width - ImgSettings.Width - 15),
				yConstraint: Constraint.RelativeToView(ImgGradientShadow, (layout, view) => view.Y + view.Height),
				widthConstraint: Constraint.Constant(30),
				heightConstraint: Constraint.Constant(30));

			// SettingsSidePanel
			SetUpSettingsConstraints();

			// Diagnostic Buttons
			SetUpButtonConstraints();
		}

		/// <summary>
		/// Picks one of four layouts by which selected descriptor has a non-empty ID, where a null
		/// descriptor counts as empty. With one descriptor, its label, detail and value take 35%,
		/// 5% and 60% of the height and the other three views are shrunk to zero size. With both,
		/// each gets 15%, 5% and 30%: for a height of 600, value 1 spans 120 to 300 and label 2
		/// starts at 300. With neither, all six are zero-sized.
		/// </summary>
		private void SetUpMeasurementConstraints()
		{
			if (!string.IsNullOrEmpty(ViewModel.SelectedMeasurementValueDescriptor1?.ID) &&
			    string.IsNullOrEmpty(ViewModel.SelectedMeasurementValueDescriptor2?.ID))
			{
				RlMeasurementsContainer.Children.Add(LbDesc1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.35));

				RlMeasurementsContainer.Children.Add(LbDescDetail1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.35),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.05));

				RlMeasurementsContainer.Children.Add(LbValue1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.4),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.6));

				RlMeasurementsContainer.Children.Add(LbDesc2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));

				RlMeasurementsContainer.Children.Add(LbDescDetail2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));

				RlMeasurementsContainer.Children.Add(LbValue2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));
			}
			else if (string.IsNullOrEmpty(ViewModel.SelectedMeasurementValueDescriptor1?.ID) &&
			         !string.IsNullOrEmpty(ViewModel.SelectedMeasurementValueDescriptor2?.ID))
			{
				RlMeasurementsContainer.Children.Add(LbDesc1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));

				RlMeasurementsContainer.Children.Add(LbDescDetail1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));

				RlMeasurementsContainer.Children.Add(LbValue1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));

				RlMeasurementsContainer.Children.Add(LbDesc2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.35));

				RlMeasurementsContainer.Children.Add(LbDescDetail2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.35),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.05));

				RlMeasurementsContainer.Children.Add(LbValue2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.4),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.6));
			}
			else if (!string.IsNullOrEmpty(ViewModel.SelectedMeasurementValueDescriptor1?.ID) &&
			         !string.IsNullOrEmpty(ViewModel.SelectedMeasurementValueDescriptor2?.ID))
			{
				RlMeasurementsContainer.Children.Add(LbDesc1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.15));

				RlMeasurementsContainer.Children.Add(LbDescDetail1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.15),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.05));

				RlMeasurementsContainer.Children.Add(LbValue1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.2),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.3));

				RlMeasurementsContainer.Children.Add(LbDesc2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.5),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.15));

				RlMeasurementsContainer.Children.Add(LbDescDetail2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.65),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.05));

				RlMeasurementsContainer.Children.Add(LbValue2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.7),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
					heightConstraint: Constraint.RelativeToParent(layout => layout.Height * 0.3));
			}
			else
			{
				RlMeasurementsContainer.Children.Add(LbDesc1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));

				RlMeasurementsContainer.Children.Add(LbDescDetail1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));

				RlMeasurementsContainer.Children.Add(LbValue1,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));

				RlMeasurementsContainer.Children.Add(LbDesc2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));

				RlMeasurementsContainer.Children.Add(LbDescDetail2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));

				RlMeasurementsContainer.Children.Add(LbValue2,
					xConstraint: Constraint.Constant(0),
					yConstraint: Constraint.Constant(0),
					widthConstraint: Constraint.Constant(0),
					heightConstraint: Constraint.Constant(0));
			}
		}

		private void SetUpButtonConstraints()
		{
			// Starts at 4 columns and adds one each for echo curve and event log support. It is a
			// double, so 30 / buttonCounter divides in floating point and does not truncate to 7
			// for 4 columns.
			var buttonCounter = 4d;
			var showEchoCurve = false;
			var showEventLog = false;
			if (ViewModel?.DiagnosticsDeviceInformation != null)
			{
				if (ViewModel.DiagnosticsDeviceInformation.IsEchoCurveAvailable)
				{
					buttonCounter++;
					showEchoCurve = true;
				}

				if (ViewModel.DiagnosticsDeviceInformation.IsEventLogAvailable)
				{
					buttonCounter++;
					showEventLog = true;
				}
			}

			// The button height is 40 once a descriptor list exists and 0 otherwise. Because the
			// tab containers end 15 pixels above Btn1.Y, this height also decides how far down
			// they reach.
			var yAdjust = ViewModel?.DiagnosticMeasurementValueDescriptors != null ? 40 : 0;
			//Measurement
			RlContainer.Children.Add(Btn1,
				xConstraint: Constraint.Constant(15),
				yConstraint: Constraint.RelativeToParent(layout => layout.Height - Btn1.Height - 15),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width / buttonCounter - 30 / buttonCounter),
				heightConstraint: Constraint.Constant(yAdjust));

			//State
			RlContainer.Children.Add(Btn2,
				xConstraint: Constraint.RelativeToView(Btn1, (layout, view) => view.X + view.Width),
				yConstraint: Constraint.RelativeToParent(layout => layout.Height - Btn1.Height - 15),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width / buttonCounter - 30 / buttonCounter),
				heightConstraint: Constraint.Constant(yAdjust));

			//EchoCurve
			RlContainer.Children.Add(Btn3,
				xConstraint: Constraint.RelativeToView(Btn2, (layout, view) => view.X + view.Width),
				yConstraint: Constraint.RelativeToParent(layout => layout.Height - Btn1.Height - 15),
				widthConstraint: Constraint.RelativeToParent(layout => showEchoCurve ? layout.Width / buttonCounter - 30 / buttonCounter : 0),
				heightConstraint: Constraint.Constant(yAdjust));

			//Events
			RlContainer.Children.Add(Btn4,
				xConstraint: Constraint.RelativeToView(Btn3, (layout, view) => view.X + view.Width),
				yConstraint: Constraint.RelativeToParent(layout => layout.Height - Btn1.Height - 15),
				widthConstraint: Constraint.RelativeToParent(layout => showEventLog ? layout.Width / buttonCounter - 30 / buttonCounter : 0),
				heightConstraint: Constraint.Constant(yAdjust));

			//Device info
			RlContainer.Children.Add(Btn5,
				xConstraint: Constraint.RelativeToView(Btn4, (layout, view) => view.X + view.Width),
				yConstraint: Constraint.RelativeToParent(layout => layout.Height - Btn1.Height - 15),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width / buttonCounter - 30 / buttonCounter),
				heightConstraint: Constraint.Constant(yAdjust));

			//SerialSearch
			if (_appConfiguration.CurrentBranchConfiguration.EnvironmentType == EnvironmentType.Debug)
			{
				// Each button is (W - 30) / n wide and starts at the right edge of the previous
				// one. With W = 1230 and six columns, each is 200 wide. Btn3 and Btn4 get zero
				// width when their feature is missing, so the buttons after them close the gap.
				// Btn6 exists only in Debug and is otherwise hidden.
				RlContainer.Children.Add(Btn6,
					xConstraint: Constraint.RelativeToView(Btn5, (layout, view) => view.X + view.Width),
					yConstraint: Constraint.RelativeToParent(layout => layout.Height - Btn1.Height - 15),
					widthConstraint: Constraint.RelativeToParent(layout => layout.Width / buttonCounter - 30 / buttonCounter),
					heightConstraint: Constraint.Constant(yAdjust));
			}
			else
			{
				Btn6.IsVisible = false;
			}
		}

		private void SetUpSettingsConstraints()
		{
			// When hidden, the 320-wide panel is placed at x = W, just past the right edge. When
			// visible it is placed at W - 335. Tab widths follow the panel's X, so they shrink and
			// grow with it.
			if (_settingsAreVisible == false)
			{
				RlContainer.Children.Add(SlSettingsContainer,
								xConstraint: Constraint.RelativeToParent(layout => layout.Width),
								yConstraint: Constraint.RelativeToView(LbHeader, (layout, view) => view.Y + view.Height + 5),
								widthConstraint: Constraint.Constant(320),
								heightConstraint: Constraint.RelativeToView(Btn1, (layout, view) => view.Y - 15 - (LbHeader.Y + LbHeader.Height + 5)));
			}
			else
			{
				RlContainer.Children.Add(SlSettingsContainer,
								xConstraint: Constraint.RelativeToParent(layout => layout.Width - SlSettingsContainer.Width - 15),
								yConstraint: Constraint.RelativeToView(LbHeader, (layout, view) => view.Y + view.Height + 5),
								widthConstraint: Constraint.Constant(320),
								heightConstraint: Constraint.RelativeToView(Btn1, (layout, view) => view.Y - 15 - (LbHeader.Y + LbHeader.Height + 5)));
			}
		}

		private void DiagnosticsMeasurmentButtonPressed(object sender, EventArgs e)
		{
			// Setting the flags only on the first press keeps a repeated press from resetting
			// styles. The selected measurement values are still re-read on every press.
			if (ViewModel.ShowMeasurement == false)
			{
				// This tab and the echo curve tab set HasSettings to true; the other tabs set it
				// to false.
				ViewModel.HeaderText = _localizer.GetRessource("2001");
				HideSettings();
				ViewModel.HasSettings = true;
				ViewModel.ShowMeasurement = true;
				ViewModel.MeasurmentButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsActive;
				ViewModel.ShowEchoCurve = false;
				ViewModel.EchoCurveButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowState = false;
				ViewModel.StateButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowEvents = false;
				ViewModel.EventsButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowDeviceInfo = false;
				ViewModel.DeviceInfoButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowSerialSearch = false;
				ViewModel.SerialSearchButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
			}
			ViewModel.ReadSelectedMeasurementValues();
		}

		/// <summary>
		/// Same switch pattern. Automatic echo curve refreshing is started on every press, even
		/// when the tab was already active; OnClose stops it.
		/// </summary>
		private void DiagnosticsEchoCurveButtonPressed(object sender, EventArgs e)
		{
			if (ViewModel.ShowEchoCurve == false)
			{
				ViewModel.HeaderText = _localizer.GetRessource("2807");
				HideSettings();
				ViewModel.HasSettings = true;
				ViewModel.ShowMeasurement = false;
				ViewModel.MeasurmentButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowEchoCurve = true;
				ViewModel.EchoCurveButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsActive;
				ViewModel.ShowState = false;
				ViewModel.StateButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowEvents = false;
				ViewModel.EventsButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowDeviceInfo = false;
				ViewModel.DeviceInfoButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowSerialSearch = false;
				ViewModel.SerialSearchButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
			}

			ViewModel.StartAutomaticEchoCurveRefreshing();
		}

		private void DiagnosticsStateButtonPressed(object sender, EventArgs e)
		{
			if (ViewModel.ShowState == false)
			{
				ViewModel.HeaderText = _localizer.GetRessource("3854");
				HideSettings();
				ViewModel.HasSettings = false;
				ViewModel.ShowMeasurement = false;
				ViewModel.MeasurmentButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowEchoCurve = false;
				ViewModel.EchoCurveButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowState = true;
				ViewModel.StateButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsActive;
				ViewModel.ShowEvents = false;
				ViewModel.EventsButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowDeviceInfo = false;
				ViewModel.DeviceInfoButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowSerialSearch = false;
				ViewModel.SerialSearchButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
			}

			// The groups are read only once, while DiagnosticValueGroups is still null; the list
			// is bound on the main thread after the read.
			if (ViewModel.DiagnosticValueGroups == null)
			{
				Task.Run(() =>
				{
					ViewModel.ReadDiagnosisGroups();
					ThreadHelper.BeginInvokeOnMainThread(() =>
					{
						LvDiagnosticValueGroups.ItemsSource = ViewModel.DiagnosticValueGroups;
					});
				}).ConfigureAwait(false);
			}
		}

		private void DiagnosticsEventsButtonPressed(object sender, EventArgs e)
		{
			if (ViewModel.ShowEvents == false)
			{
				ViewModel.HeaderText = _localizer.GetRessource("Writer_sId_265");
				HideSettings();
				ViewModel.HasSettings = false;
				ViewModel.ShowMeasurement = false;
				ViewModel.MeasurmentButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowEchoCurve = false;
				ViewModel.EchoCurveButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowState = false;
				ViewModel.StateButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowEvents = true;
				ViewModel.EventsButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsActive;
				ViewModel.ShowDeviceInfo = false;
				ViewModel.DeviceInfoButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowSerialSearch = false;
				ViewModel.SerialSearchButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
			}

			// The event log is read once, while DiagnosticsEventLogItems is null. Progress
			// callbacks report a percent that is mapped onto the 0 to 1 range of the progress bar,
			// so 45 becomes 0.45.
			if (ViewModel.DiagnosticsEventLogItems == null)
			{
				ShowEventProgressBar();
				Task.Run(() =>
				{
					ViewModel.ReadEventLog(i => ThreadHelper.BeginInvokeOnMainThread(() => PbEventLogs.Progress = i / 100d));
					ThreadHelper.BeginInvokeOnMainThread(HideEventProgressBarAndRefreshData);
				});
			}
		}

		/// <summary>
		/// With the bar hidden, GrEvents is re-added at y 0 with full height, taking back the 5
		/// pixels reserved for the bar.
		/// </summary>
		private void HideEventProgressBarAndRefreshData()
		{
			PbEventLogs.IsVisible = false;
			LvEvents.ItemsSource = ViewModel.DiagnosticsEventLogItems;
			RlEventsContainer.Children.Add(GrEvents,
				xConstraint: Constraint.Constant(0),
				yConstraint: Constraint.Constant(0),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
				heightConstraint: Constraint.RelativeToParent(layout => layout.Height));
			RlContainer.ForceLayout();
		}

		/// <summary>
		/// Resets the bar to 0 and moves GrEvents down 5 pixels so the bar is not covered.
		/// </summary>
		private void ShowEventProgressBar()
		{
			PbEventLogs.Progress = 0;
			PbEventLogs.IsVisible = true;
			RlEventsContainer.Children.Add(GrEvents,
				xConstraint: Constraint.Constant(0),
				yConstraint: Constraint.Constant(5),
				widthConstraint: Constraint.RelativeToParent(layout => layout.Width),
				heightConstraint: Constraint.RelativeToParent(layout => layout.Height - 5));
			RlContainer.ForceLayout();
		}

		private void DiagnosticsDeviceInfoButtonPressed(object sender, EventArgs e)
		{
			if (ViewModel.ShowDeviceInfo == false)
			{
				ViewModel.HeaderText = _localizer.GetRessource("Kopf_sId_171018_163");
				HideSettings();
				ViewModel.HasSettings = false;
				ViewModel.ShowMeasurement = false;
				ViewModel.MeasurmentButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowEchoCurve = false;
				ViewModel.EchoCurveButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowState = false;
				ViewModel.StateButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowEvents = false;
				ViewModel.EventsButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowDeviceInfo = true;
				ViewModel.DeviceInfoButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsActive;
				ViewModel.ShowSerialSearch = false;
				ViewModel.SerialSearchButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
			}

			// Reloads when either list is missing. The device information is split into two
			// columns with integer halving: 7 items put 3 on the left and 4 on the right. The
			// order texts are then read with their own progress bar, and the bottom list is bound
			// when that read completes.
			if (ViewModel.OrderTexts == null || ViewModel.DiagnosticsDeviceInformationAsList == null)
			{
				Task.Run(() =>
				{
					ViewModel.ReadDeviceInformation();
					ThreadHelper.BeginInvokeOnMainThread(() =>
					{
						var infoCount = ViewModel.DiagnosticsDeviceInformationAsList.Count();
						var infoListCount = infoCount / 2;
						LvDeviceInfosLeft.ItemsSource = ViewModel.DiagnosticsDeviceInformationAsList.ToList().GetRange(0, infoListCount);
						LvDeviceInfosRight.ItemsSource = ViewModel.DiagnosticsDeviceInformationAsList.ToList().GetRange(infoListCount, infoCount - infoListCount);
						PbOrderTexts.Progress = 0;
						PbOrderTexts.IsVisible = true;
					});
					ViewModel.ReadOrderTexts(i => ThreadHelper.BeginInvokeOnMainThread(() => PbOrderTexts.Progress = i / 100d));
					ThreadHelper.BeginInvokeOnMainThread(() =>
					{
						PbOrderTexts.IsVisible = false;
						LvDeviceInfosBottom.ItemsSource = ViewModel.OrderTexts;
					});
				}).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Closes the settingsmenu.
		/// </summary>
		private void HideSettings()
		{
			// Does nothing when the panel is already hidden, so tab switches skip the extra layout
			// pass.
			if (_settingsAreVisible)
			{
				_settingsAreVisible = false;
				SetUpSettingsConstraints();
				RlContainer.ForceLayout();
			}
		}

		/// <summary>
		/// The event log is read again only when ReadEventLogNew returns true; otherwise the
		/// current list stays. The progress bar is shown and hidden around the read, as on first
		/// load.
		/// </summary>
		private void RefreshDiagnosticsEventsPullDown(object sender, EventArgs e)
		{
			Task.Run(() =>
			{
				if (ViewModel.ReadEventLogNew())
				{
					ThreadHelper.BeginInvokeOnMainThread(() => ShowEventProgressBar());
					ViewModel.ReadEventLog(i => ThreadHelper.BeginInvokeOnMainThread(() => PbEventLogs.Progress = i / 100d));
					ThreadHelper.BeginInvokeOnMainThread(() => HideEventProgressBarAndRefreshData());
				}
			});
		}

		/// <summary>
		/// Same sequence as the pull-down refresh; the refresh-events icon calls this with null
		/// arguments.
		/// </summary>
		private void RefreshDiagnosticsEventsButtonPressed(object sender, EventArgs e)
		{
			Task.Run(() =>
			{
				if (ViewModel.ReadEventLogNew())
				{
					ThreadHelper.BeginInvokeOnMainThread(() => ShowEventProgressBar());
					ViewModel.ReadEventLog(i => ThreadHelper.BeginInvokeOnMainThread(() => PbEventLogs.Progress = i / 100d));
					ThreadHelper.BeginInvokeOnMainThread(() => HideEventProgressBarAndRefreshData());
				}
			});
		}

		/// <summary>
		/// Once a descriptor has been chosen in the popup, the measurement layout is rebuilt, since
		/// the number of set descriptors may have changed.
		/// </summary>
		private void ShowMeasurement1SelectionPopUpButtonPressed(object sender, EventArgs e)
		{
			ViewModel.ShowMeasurment1SelectionPopUp(RlContainer, () => {

				SetUpMeasurementConstraints();
				RlMeasurementsContainer.ForceLayout();
			}, null);
		}

		private void ShowMeasurement2SelectionPopUpButtonPressed(object sender, EventArgs e)
		{
			ViewModel.ShowMeasurment2SelectionPopUp(RlContainer, () =>
			{
				SetUpMeasurementConstraints();
				RlMeasurementsContainer.ForceLayout();
			});
		}

		/// <summary>
		/// Opens the peak selection popup over RlContainer; no layout rebuild follows, unlike the
		/// descriptor popups.
		/// </summary>
		private void ShowMeasurement1PeakSelectionPopUpButtonPressed(object sender, EventArgs e)
		{
			ViewModel.ShowMeasurment1PeakSelectionPopUp(RlContainer);
		}

		private void ShowMeasurement2PeakSelectionPopUpButtonPressed(object sender, EventArgs e)
		{
			ViewModel.ShowMeasurment2PeakSelectionPopUp(RlContainer);
		}

		/// <summary>
		/// The header text is upper-cased. The search runs only while SearchSerialNumberResult is
		/// null, and its callback is handled on the main thread. NotPlanned and InternetError show
		/// the same alert, and result types with no case show nothing.
		/// </summary>
		private void SerialSearchButtonPressed(object sender, EventArgs e)
		{
			if (ViewModel.ShowSerialSearch == false)
			{
				ViewModel.HeaderText = _localizer.GetRessource("Kopf_sId_171018_229").ToUpper();
				HideSettings();
				ViewModel.HasSettings = false;
				ViewModel.ShowMeasurement = false;
				ViewModel.MeasurmentButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowEchoCurve = false;
				ViewModel.EchoCurveButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowState = false;
				ViewModel.StateButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowEvents = false;
				ViewModel.EventsButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowDeviceInfo = false;
				ViewModel.DeviceInfoButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsInactive;
				ViewModel.ShowSerialSearch = true;
				ViewModel.SerialSearchButtonStyle = ZalvarenButtonStyles.ButtonDiagnosticsActive;
			}

			if (ViewModel.SearchSerialNumberResult == null)
			{
				ViewModel.SearchSerialNumber(result =>
				{
					ThreadHelper.BeginInvokeOnMainThread(() =>
					{
						switch (result.ResultType)
						{
							case ResultTypeEnum.SuccessWithData:
								ShowResults();
								break;
							case ResultTypeEnum.NoData:
								DisplayAlert(_localizer.GetRessource("Kopf_sId_171018_112"), _localizer.GetRessource("Kopf_sId_171018_224"), "OK");
								break;
							case ResultTypeEnum.NotPlanned:
								DisplayAlert(_localizer.GetRessource("Editor_sId_160316_080434"), _localizer.GetRessource("Kopf_sId_171018_113"), "OK");
								break;
							case ResultTypeEnum.InternetError:
								DisplayAlert(_localizer.GetRessource("Editor_sId_160316_080434"), _localizer.GetRessource("Kopf_sId_171018_113"), "OK");
								break;
						}
					});
				});
			}
		}

		/// <summary>
		/// The result list is disabled while the detail page is being pushed, so a second tap
		/// cannot push another page; it is enabled again once the push completes.
		/// </summary>
		private async void ShowDetailResult(object selectedItem)
		{
			if (selectedItem is SerialNumberInfo selectedResult)
			{
				SerialNumberSearchResults.SearchResultList.IsEnabled = false;
				var detailView = new SerialNumberDetailView(selectedResult, this.ViewModel.SearchSerialNumberResult.SerialNumberFeatureInfos, ViewModel.DiagnosticsDeviceInformation.SerialNumber);
				await Navigation.PushAsync(detailView);
				SerialNumberSearchResults.SearchResultList.IsEnabled = true;
			}
		}

		private void ShowResults()
		{
			// Clears the container first, so repeated calls do not stack views.
			SlSerialSearchContentContainer.Children.Clear();
			// Exactly one match is shown inline as a detail view; zero, several or a null list
			// give the result list view, whose taps open detail pages.
			if (ViewModel.SearchSerialNumberResult?.SerialNumberInfos != null && ViewModel.SearchSerialNumberResult.SerialNumberInfos.Count == 1)
			{
				SerialNumberDetailContent = new SerialNumberDetailContentView(ViewModel.SearchSerialNumberResult.SerialNumberInfos.First(), this.ViewModel.SearchSerialNumberResult.SerialNumberFeatureInfos, ViewModel.DiagnosticsDeviceInformation.SerialNumber, this);
				SlSerialSearchContentContainer.Children.Add(SerialNumberDetailContent);
			}
			else
			{
				SerialNumberSearchResults = new SerialNumberResultListView();
				SerialNumberSearchResults.SearchResultList.ItemTapped += (o, e) => { ShowDetailResult(e.Item); };
				SlSerialSearchContentContainer.Children.Add(SerialNumberSearchResults);
			}
		}

		private void ShowRefreshTimerPopUpButtonPressed(object sender, EventArgs e)
		{
			// Opens the refresh interval popup over the root layout.
			ViewModel.ShowRefreshTimerPopUp(RlContainer);
		}

		#region disappearing events

		/// <summary>
		/// Called when [page disappearing].
		/// </summary>
		public void OnClose()
		{
			// Called from OnPagePopped. Each step only runs when its flag shows it is active: it
			// clears the measurement flag and stops echo curve and status bar refreshing.
			if (ViewModel.ShowMeasurement)
			{
				ViewModel.ShowMeasurement = false;
			}

			if (ViewModel.IsAutomaticEchoCurveRefreshing)
			{
				ViewModel.StopAutomaticEchoCurveRefreshing();
			}

			if (ViewModel.IsAutomaticStatusBarInfoRefreshing)
			{
				ViewModel.StopAutomaticStatusBarInfoRefreshing();
			}
		}

		#endregion
	}
}
