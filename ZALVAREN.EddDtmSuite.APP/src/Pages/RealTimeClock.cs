/*
 * Builds a Xamarin.Forms page that shows a sensor's date and time from a RealTimeClockViewModel
 * and lets the user edit them through a popup. The constructor connects the view model's popup,
 * page-close and question callbacks to the split view controller. It then binds labels, a switch
 * and a download button to view model properties and stacks them vertically. Tapping a date or
 * time label, while the view model is enabled, sets the edit mode and opens the date/time popup on
 * the same view model. Device reads and the info-message callback setup run on thread-pool tasks.
 */
using System;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    using ZALVAREN.EddDtmSuite.APP.Model.Pages;
    using Zalvaren.App.View.Core;
    using Zalvaren.App.View.Core.Styles;
    using JalvaVio.App.View.Core;
    using Xamarin.Forms;

    /// <summary>
    /// Implements the RealTimeClock  page.
    /// </summary>
    public class RealTimeClock : ContentView, IPageView
    {
        #region Private Fields
        private readonly double _horizontalPadding;
        private readonly Label _datep;
        private readonly Label _timep;
        private readonly RealTimeClockViewModel _vm;
        private readonly ISplitViewController _parametrizationViewController;
        private readonly IMessageBox _messageBox;

        #endregion

        #region Public Constructor
        public RealTimeClock(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            _horizontalPadding = AppConstants.HorizontalParameterPagePadding;
            _parametrizationViewController = parametrizationViewController;
            // The controller is expected to implement IMessageBox as well: the as cast gives null
            // otherwise, and the question and info callbacks call through this field.
            _messageBox = parametrizationViewController as IMessageBox;
            // The model must be a RealTimeClockViewModel; any other type makes _vm null, and the
            // Initialize call below then throws NullReferenceException.
            _vm = model as RealTimeClockViewModel;
            VerticalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = AppConstants.LightGrayBackgroundColor;

            _vm.Initialize(parametrizationViewController);
            // Both close callbacks are posted to the main thread, so the view model may call them
            // from background work such as ReadDataFromDevice, which runs under Task.Run. The
            // question callback is not marshalled; it returns the message box's answer directly.
            _vm.ClosePopup = () => { ThreadHelper.BeginInvokeOnMainThread(() => { parametrizationViewController.ClosePopup(); }); };
            _vm.ClosePage = () => { ThreadHelper.BeginInvokeOnMainThread(() => { parametrizationViewController.ClosePage(); }); };
            _vm.QuestionMessage = (title, message, yesButton, noButton) => { return _messageBox.QuestionMessage(title, message, yesButton, noButton); };

            // The date and time tap actions differ only in the DateTimeViewMode they set. Each
            // does nothing while Enabled is false, so taps on a locked page are ignored.
            Action methodOnTappedDate = () =>
            {
                if (_vm.Enabled)
                {
                    _vm.InitDateTimeEditMode(DateTimeViewMode.Date);
                    parametrizationViewController.ShowPopup(_vm, PopupViewFactory.PopupViewType.DateTime);
                }
            };
            Action methodOnTappedTime = () =>
            {
                if (_vm.Enabled)
                {
                    _vm.InitDateTimeEditMode(DateTimeViewMode.Time);
                    parametrizationViewController.ShowPopup(_vm, PopupViewFactory.PopupViewType.DateTime);
                }
            };

            var dateLabel = new Label() { Text = _vm.LabelFormat };
            dateLabel.TextColor = AppConstants.ForegroundColor;
            dateLabel.FontSize = AppConstants.ParameterNameFontSize;

            // IsToggled binds two-way by default in Xamarin.Forms, so flipping the switch writes
            // TimeFormat back to the view model. The Enabled binding greys the switch out together
            // with the tap actions.
            var timeButton = new Switch()
            {
                BindingContext = _vm,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            timeButton.SetBinding(Switch.IsToggledProperty, "TimeFormat");
            timeButton.SetBinding(Switch.IsEnabledProperty, "Enabled");

            // Sets the name-label width; the value labels below repeat the same 150 as a literal,
            // so both columns line up only while the two values match.
            const int textWidth = 150;
            var dateNameLabel = new Label() { Text = _vm.LabelDate, VerticalOptions = LayoutOptions.Start, WidthRequest = textWidth, };
            dateNameLabel.TextColor = AppConstants.ForegroundColor;
            dateNameLabel.FontSize = AppConstants.ParameterNameFontSize;
            dateNameLabel.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(methodOnTappedDate) });

            var timeNameLabel = new Label() { VerticalOptions = LayoutOptions.Start, WidthRequest = textWidth, Text = _vm.LabelTime };
            timeNameLabel.TextColor = AppConstants.ForegroundColor;
            timeNameLabel.FontSize = AppConstants.ParameterNameFontSize;
            timeNameLabel.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(methodOnTappedTime) });

            // Text follows SensorDateText through the binding, so the label refreshes only when
            // the view model raises property-change notifications for it. Tapping the value opens
            // the same popup as tapping its name label.
            _datep = new Label { WidthRequest = 150, HeightRequest = 30, VerticalOptions = LayoutOptions.Center, BindingContext = _vm, TextColor = AppConstants.DisabledForegroundColor, FontSize = AppConstants.ParameterValueFontSize };
            _datep.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(methodOnTappedDate) });
            _datep.SetBinding(Label.TextProperty, "SensorDateText");

            _timep = new Label { WidthRequest = 150, HeightRequest = 30, VerticalOptions = LayoutOptions.Center, BindingContext = _vm, TextColor = AppConstants.DisabledForegroundColor, FontSize = AppConstants.ParameterValueFontSize };
            _timep.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(methodOnTappedTime) });
            _timep.SetBinding(Label.TextProperty, "SensorTimeText");

            // The weekday element is created from the view model's UieWeekday description. The
            // margin moves it 4 units left of the column's padding edge.
            var weekday = new UiElementFactory().CreateElement(_vm.UieWeekday, null);
            weekday.Margin = new Thickness(-4, 0, 0, 0);

            var downloadButton = new Button()
            {
                BindingContext = _vm,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = AppConstants.ParameterNameFontSize,
                Text = _vm.DownloadButtonText,
            };
            // The button runs the view model's WriteSystemTimeCommand, and Xamarin.Forms sets
            // IsEnabled from that command's CanExecute.
            downloadButton.SetBinding(Button.CommandProperty, new Binding("WriteSystemTimeCommand"));

            // This text, like LabelFormat, LabelDate, LabelTime and DownloadButtonText, is read
            // once at construction and not bound, so later changes in the view model do not
            // appear.
            var downloadInfoLabel = new Label();
            downloadInfoLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            downloadInfoLabel.Text = _vm.DownloadInfoText;
            downloadInfoLabel.TextColor = AppConstants.DisabledForegroundColor;
            downloadInfoLabel.FontSize = AppConstants.ParameterValueFontSize;

            int verticalIndent = 10;

            // From top to bottom: the format row with the switch, a divider, a 40-unit spacer, the
            // date name and value, a divider, the time name and value, the weekday, a divider,
            // another spacer, then the download button and its info text.
            this.Content =
                new StackLayout()
                {
                    BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Children =
                    {
                        new StackLayout()
                        {
                            Padding = new Thickness(_horizontalPadding, verticalIndent, _horizontalPadding, verticalIndent),
                            Spacing = 0,
                            BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                            Orientation = StackOrientation.Vertical,
                            Children = {
                                new StackLayout(){Padding = new Thickness(0, 4, 0, 4), Orientation = StackOrientation.Horizontal, Children = { dateLabel, timeButton } },
                                new BoxView() { HeightRequest = 1, BackgroundColor = AppConstants.LightGrayBackgroundColor, HorizontalOptions = LayoutOptions.Fill },
                                new BoxView() { HeightRequest = 40, HorizontalOptions = LayoutOptions.Fill },
                                dateNameLabel,
                                _datep,
                                new BoxView() { HeightRequest = 1, BackgroundColor = AppConstants.LightGrayBackgroundColor, HorizontalOptions = LayoutOptions.Fill },
                                timeNameLabel,
                                _timep,
                                weekday,
                                new BoxView() { HeightRequest = 1, BackgroundColor = AppConstants.LightGrayBackgroundColor, HorizontalOptions = LayoutOptions.Fill },
                                new BoxView() { HeightRequest = 40, HorizontalOptions = LayoutOptions.Fill },
                                downloadButton,
                                downloadInfoLabel,
                            },
                        },
                    },

                };

            // InfoMessage is assigned on a thread-pool task, so it may still be unset for a short
            // time after the constructor returns.
            Task.Run(() => Initialize());
        }

        #endregion

        /// <summary>
        /// Sets only the info-message callback, which forwards title and message to the
        /// controller's message box.
        /// </summary>
        public void Initialize()
        {
            _vm.InfoMessage = (t, m) => _messageBox.InfoMessage(t, m);
        }

        /// <summary>
        /// Reads all visible data from device.
        /// </summary>
        public async Task ReadDataFromDevice()
        {
            // Runs the view model's device read on a thread-pool thread; awaiting it passes any
            // exception on to the caller.
            await Task.Run(() => _vm.ReadDataFromDevice());
        }

        /// <summary>
        /// Nothing to start here; device access goes through ReadDataFromDevice.
        /// </summary>
        public void StartCommunication()
        {

        }

        /// <summary>
        /// Shows dialog with unlock possibility.
        /// </summary>
        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
            // After a successful unlock, the callback refreshes the view model so the bound
            // Enabled state and values are updated.
            GenericPageView.ShowUnlock(isParameterEditRequest, _vm.DataModel, _parametrizationViewController as IMessageBox, _parametrizationViewController, () =>
            {
                _vm.Refresh();
            });
        }

        /// <summary>
        /// The page has no separate refresh step because bound controls follow the view model.
        /// </summary>
        public void Refresh()
        {

        }

        /// <summary>
        /// Indicator for safe dispose. View is called this method before disposing.
        /// </summary>
        public void PrepareToRelease()
        {

        }

        /// <summary>
        /// Cancel and resume need no page-level handling.
        /// </summary>
        public void OnCancel()
        {

        }

        public void OnResume()
        {

        }
    }
}
