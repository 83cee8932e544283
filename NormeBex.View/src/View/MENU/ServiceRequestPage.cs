/*
 * Builds in code a form page for reporting a technical problem. The constructor creates a
 * ServiceRequestViewModel from the passed sensor state, serial number and hotline, and makes it
 * the binding context. It then stacks a navigation bar above a scrollable column of inputs, each
 * bound by property name to that view model. The send button's enabled state comes from
 * CanSendRequest, and a click turns the media picker's files into attachments for
 * SendServiceRequestAsync. Every appearance starts LoadAccountDataIfRequired on a background task,
 * and the service recording picker is shown only in a dev configuration.
 */
using Zalvaren.App.View.Core.ZalvarenControls.Form;
using ZALVAREN.EddDtmSuite.APP;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using Zalvaren.App.Core;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Converters;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using NormeBex.View.ViewModel.MENU;
using ZALVAREN.EddDtmSuite.APP.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvaren.App.Core.Localization;

namespace NormeBex.View.View.MENU;

internal sealed class ServiceRequestPage : ZalvarenContentPage
{
    private readonly ILocalizationManager _localizer;
    private readonly ServiceRequestViewModel _viewModel;

    #region Constructor

    public string Serialnumber { get; set; }
    public bool IsSensorConnected { get; set; } = false;
    
    public ServiceRequestPage(bool isSensorConnected, string serialNumber, string serviceHotline)
    {
        //Localisation
        _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
        _viewModel = new ServiceRequestViewModel();
        _viewModel.IsSensorConnected = isSensorConnected;
        _viewModel.SerialNumber = serialNumber;
        _viewModel.ServiceHotline = serviceHotline;
        PlatformSpecificHelper.SetIOSUseSafeArea(this);
        BindingContext = _viewModel;
        
        BackgroundColor = ZalvarenColors.TopBarBackgroundColor;
        // The page title and the navigation bar header use the same resource key, so both show the
        // same text.
        Title = Ioc.Current.GetInstance<ILocalizationManager>().GetRessource("FentaTia_sId_220628_081304");//"Technisches Problem melden";
        NavigationPage.SetHasNavigationBar(this, false);

        // On Android the cancel text is null, while other platforms get a localized label.
        var navigationBar =
            new NavigationBarView(_localizer.GetRessource("FentaTia_sId_220628_081304"),
                //"Technisches Problem melden",
                Device.RuntimePlatform == "Android" ? null : _localizer.GetRessource("5349")//"Abbrechen"
                , () =>
                {
                    // The first callback pops this page, marshalled to the main thread because
                    // navigation must run there; the later callback awaits
                    // ServiceRecordingManager.RequestStopAsync for this page.
                    ThreadHelper.BeginInvokeOnMainThread(async () => await Navigation.PopAsync());
                }, null, null, async () => { await ServiceRecordingManager.RequestStopAsync(this); },
                Device.Idiom == TargetIdiom.Tablet)
            {
                HeightRequest = AppConstants.NavigationBarHeight,
                MinimumHeightRequest = AppConstants.NavigationBarHeight,
                IsBackNavEnabled = true,
                IsShareVisible = false
            };

        
        navigationBar.HorizontalOptions = LayoutOptions.FillAndExpand;

        var lbSendMobileDeviceInfos = new Label()
        {
            VerticalOptions = LayoutOptions.Center,
            Text = _localizer.GetRessource("BelroTix_sId_220706_165003"),
            TextColor = ZalvarenColors.GreyColor,
            Style = ZalvarenLabelStyles.TableCellStyle
        };
        // Tapping the label runs the view model's toggle command, so the label works as a second
        // way to flip the same setting as the switch beside it.
        lbSendMobileDeviceInfos.GestureRecognizers.Add(new TapGestureRecognizer(){Command = _viewModel.ToggleSendMobileDeviceInfosCommand});
        
        var svSendMobileDeviceInfos = new Switch();
        // TwoWay lets the switch write SendMobileDeviceInfos back to the view model, which in turn
        // shows or hides lbMobileDeviceInfos through its IsVisible binding.
        svSendMobileDeviceInfos.SetBinding(Switch.IsToggledProperty, "SendMobileDeviceInfos", BindingMode.TwoWay);
        var slRowSendMobileDeviceInfos = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness() {Top = 10},
            Children =
            {
                lbSendMobileDeviceInfos,
                svSendMobileDeviceInfos
            }
        };
        
        var lbMobileDeviceInfos = new Label
        {
            LineBreakMode = LineBreakMode.WordWrap,
            Margin = new Thickness() {Left = 8},
            Style = ZalvarenLabelStyles.TableCellDetailStyle
        };
        lbMobileDeviceInfos.SetBinding(Label.TextProperty, "MobileDeviceInfos");
        lbMobileDeviceInfos.SetBinding(IsVisibleProperty, "SendMobileDeviceInfos");
        // The inputs are chained through NextControl, from txtMail to txtMobileNumber,
        // txtPhoneNumber and txtSerialNo, matching their order in the container below.
        var txtSerialNo = new TextAreaInputControl()
        {
            HeightRequest = 150,
            TitleText = _localizer.GetRessource("FentaTia_sId_220628_081531"),//"Problembeschreibung",
            PlaceholderText = _localizer.GetRessource("BelroTix_sId_220721_071024"),//"wie lautet dein Problem? welche Frage hast du? Bitte so detailliert wie möglich",
            IsRequired = true,
            KeyBoardType = "Default"
        };
        txtSerialNo.SetBinding(TextAreaInputControl.EditorTextProperty, "Message");
        // Each input reports its validity to a view model property, which can feed CanSendRequest,
        // the binding that enables the send button.
        txtSerialNo.SetBinding(TextAreaInputControl.IsValidProperty, "IsMessageValid");
        
        var txtPhoneNumber = new TextInputControl()
        {
            ValidMaxLength = 50,
            TitleText = _localizer.GetRessource("BelroTix_sId_220706_164829"),//SERIENNUMMER
            PlaceholderText = _localizer.GetRessource("BelroTix_sId_220706_170031"),//Standortnummer
            IsRequired = false,
            KeyBoardType = "Default",
            NextControl = txtSerialNo
        };
        txtPhoneNumber.SetBinding(TextInputControl.EntryTextProperty, "SerialNumber");
        txtPhoneNumber.SetBinding(TextInputControl.IsValidProperty, "IsSerialNumberValid");
        var txtMobileNumber = new TextInputControl()
        {
            ValidMaxLength = 50,
            TitleText = _localizer.GetRessource("FentaTia_sId_220628_081434"),//Telefonnummer (optional)
            PlaceholderText = _localizer.GetRessource("BelroTix_sId_220706_165939"),//Wir rufen Dich im Bedarfsfall an

            IsRequired = false,
            KeyBoardType = "Default",
            NextControl = txtPhoneNumber
        };
        txtMobileNumber.SetBinding(TextInputControl.EntryTextProperty, "PhoneNumber");
        txtMobileNumber.SetBinding(TextInputControl.IsValidProperty, "IsPhoneNumberValid");
        var txtMail = new MailInputControl()
        {
            TitleText = _localizer.GetRessource("taltavio_vdsID_53"),//"Mail", 
            PlaceholderText = _localizer.GetRessource("FentaTia_sId_220628_081338"),//"Reply-Email-Adresse",
            KeyBoardType = "Email",
            IsRequired = true,
            NextControl = txtMobileNumber
        };
        txtMail.SetBinding(MailInputControl.EntryTextProperty, "Mail");
        txtMail.SetBinding(MailInputControl.IsValidProperty, "IsMailVaild");

        var servicerecordingpicker = new ServiceRecordingPickerControl();
        // The picker gets the view model as its own binding context explicitly, and the three
        // bindings take sensor state, serial number and recording state from it.
        servicerecordingpicker.BindingContext = _viewModel;
        servicerecordingpicker.SetBinding(ServiceRecordingPickerControl.ShowServiceRecordingProperty, "IsSensorConnected");
        servicerecordingpicker.SetBinding(ServiceRecordingPickerControl.InitialFilterProperty, "SerialNumber");
        // InverseBooleanConverter disables the picker while IsServiceRecordingActive is true and
        // enables it otherwise.
        servicerecordingpicker.SetBinding(IsEnabledProperty, "IsServiceRecordingActive", converter: new InverseBooleanConverter());
        // The direct assignments give the picker the constructor arguments at once, without
        // waiting for binding updates.
        servicerecordingpicker.ShowServiceRecording = isSensorConnected;
        servicerecordingpicker.InitialFilter = serialNumber;

        // The dev flag controls both the picker and the separator above it in the container, so
        // neither shows outside a dev configuration.
        var isDev = Ioc.Current.GetInstance<IAppConfiguration>().IsDev;
        servicerecordingpicker.IsVisible = isDev;
            
        var mediaPickerControl = new MediaPickerControl();
        var btnSend = new Button() { Text = _localizer.GetRessource("FentaTia_sId_220628_081907") };
        btnSend.Style = ZalvarenButtonStyles.ButtonYellow;
        // The button starts disabled, and the CanSendRequest binding set below takes over its
        // state from then on.
        btnSend.IsEnabled = false;
        btnSend.Clicked += async (_, __) =>
        {
            // If the picker has no file list, the null-conditional operator yields null
            // attachments, which are passed on unchanged; otherwise each picked file becomes one
            // Attachment with its name and content.
            var attachments = mediaPickerControl.Files?.Select(x => new Attachment() { FileName = x.FileName, FileContent = x.FileContent }).ToList();
            
            // ConfigureAwait(false) lets the rest of the handler run off the UI thread; nothing
            // follows the call that touches views.
            await _viewModel.SendServiceRequestAsync(attachments).ConfigureAwait(false);
        };
        btnSend.SetBinding(IsEnabledProperty, "CanSendRequest");

        // The negative horizontal margins on the separators cancel the 10 padding, so the lines
        // span the full width of the scroll view.
        var container = new StackLayout()
        {
            Padding = new Thickness(10, 20, 10, 0),
            Children = { txtMail, txtMobileNumber, txtPhoneNumber, txtSerialNo, 
                new BoxView()
                {
                    BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                    HeightRequest = 1,
                    Margin = new Thickness(-10,-10,-10, 0),
                    IsVisible = isDev
                },
                servicerecordingpicker,
                new BoxView()
                {
                    BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                    HeightRequest = 1,
                    Margin = new Thickness(-10,0)
                },
                mediaPickerControl,
                new BoxView()
                {
                    BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                    HeightRequest = 1,
                    Margin = new Thickness(-10,0)
                },slRowSendMobileDeviceInfos, lbMobileDeviceInfos,btnSend }
        };

        var sv = new ScrollView()
        {
            BackgroundColor = ZalvarenColors.CellBackgroundColor,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Content = container
        };

        var main = new StackLayout()
        {
            Orientation = StackOrientation.Vertical,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Children =
            {
                navigationBar,sv
            }
        };

        // The whole layout is wrapped in a ViewStack, which becomes the page content and is
        // initialized with the navigation bar and scroll view column.
        _viewStack = new ViewStack() { BackgroundColor = ZalvarenColors.DefaultBackgroundColor };

        Content = _viewStack;
        _viewStack.Initialize(main);
    }
    #endregion
    
    #region Lifecycle

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // LoadData runs on a thread-pool thread and is not awaited, so OnAppearing returns at
        // once; it starts again on every appearance.
        Task.Run(LoadData);
    }

    private async Task LoadData()
    {
        await _viewModel.LoadAccountDataIfRequired();
    }

    #endregion
}
