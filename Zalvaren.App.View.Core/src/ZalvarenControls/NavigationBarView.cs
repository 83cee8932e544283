using System;
using System.Threading.Tasks;
using CyraRen;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.Styles;
using JalvaVio.App.View.Core;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    /// <summary>
    /// The <see cref="NavigationBarView"/>-Class provides a view for displaying the navigation bar on the top
    /// of each page.
    /// </summary>
    public class NavigationBarView : ContentView
    {
        /// <summary>
        /// Indicates whether Service Recording is active.
        /// </summary>
        private static bool _isServiceRecordingActive;

        /// <summary>
        /// The title label, contains only the title text.
        /// </summary>
        private Label _title;
        /// <summary>
        /// The back label, this contains the text on the left with the arrow icon.
        /// </summary>
        private Label _backLabel;
        /// <summary>
        /// The back label, contains only the arrow icon.
        /// </summary>
        private Label _backIcon;
        /// <summary>
        /// The share icon image.
        /// </summary>
        private Image _shareIcon;
        /// <summary>
        /// The device locked icon image.
        /// </summary>
        private Image _lockIcon;

        /// <summary>
        /// The recording indicator icon label.
        /// </summary>
        private Label _serviceRecordingIndicator;

        /// <summary>
        /// The connection state icon image when the device has connection.
        /// </summary>
        private Image _connectionStateIconOk;
        /// <summary>
        /// The connection state icon image when the device is disconnected.
        /// </summary>
        private Image _connectionStateIconDisconnected;

        /// <summary>
        /// The <see cref="_availableWidth"/> is the width available for displaying back text,
        /// title text and icons like the connection state or recording icon.
        /// </summary>
        private double _availableWidth;

        /// <summary>
        /// Indicates whether back navigation is enabled.
        /// </summary>
        private bool _isBackNavEnabled;
        /// <summary>
        /// Indicates whether share is visible.
        /// </summary>
        private bool _isShareVisible;
        /// <summary>
        /// Indicates whether the device is lock.
        /// </summary>
        private bool _isDeviceLocked;

        /// <summary>
        /// Invoked only through the lock icon's tap; when null the lock icon is never added to the
        /// bar, and IsDeviceLocked stores the flag without touching the icon.
        /// </summary>
        private Action _unlockAction;

        /// <summary>
        /// Fixed by Initialize; when false the connection icons are never created and
        /// SetConnectionState does nothing.
        /// </summary>
        private bool _isConnectionStateVisible;

        /// <summary>
        /// Returns the service recording action. This action is invoked when the service recording
        /// indicator is pressed.
        /// </summary>
        private Func<Task> _serviceRecordingAction;

        /// <summary>
        /// Indicates whether back navigation is enabled.
        /// </summary>
        public bool IsBackNavEnabled
        {
            get => _isBackNavEnabled;
            set
            {
                _isBackNavEnabled = value;
                // Before Initialize runs the controls do not exist yet, so only the flag is
                // stored; Initialize later reads it for the initial visibility of the arrow and
                // the back text.
                if (_backIcon == null) return;

                _backIcon.IsVisible = _isBackNavEnabled;

                if (_backLabel == null) return;

                _backLabel.IsVisible = _isBackNavEnabled;
            }
        }

        /// <summary>
        /// Indicates whether to share icon is visible.
        /// </summary>
        public bool IsShareVisible
        {
            get => _isShareVisible;
            set
            {
                _isShareVisible = value;
                if (_shareIcon == null) return;

                _shareIcon.IsVisible = _isShareVisible;

                // The share icon takes width on the right, so the title margin must be computed
                // again whenever its visibility changes.
                SetTitle(_title.Text, _backLabel?.Text);
            }
        }

        /// <summary>
        /// Indicates whether the device is lock.
        /// </summary>
        public bool IsDeviceLocked
        {
            get => _isDeviceLocked;
            set
            {
                _isDeviceLocked = value;
                // The lock icon is only part of the layout when an unlock action was given, so
                // without one the flag is stored but nothing is shown.
                if (_unlockAction == null) return;

                _lockIcon.IsVisible = _isDeviceLocked;

                // Showing or hiding the lock icon changes the width taken on the right, so the
                // title margin is computed again.
                SetTitle(_title.Text, _backLabel?.Text);
            }
        }

        /// <summary>
        /// Returns the title of this navigation bar.
        /// </summary>
        public string Title => _title.Text;

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationBarView"/> class.
        /// </summary>
        public NavigationBarView()
        {
            // default constructor
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationBarView"/> class.
        /// </summary>
        /// <param name="titleText">The title text</param>
        /// <param name="arrowLabelText">The text of the back arrow.</param>
        /// <param name="tapAction">The action which is performed when the back button is tapped</param>
        /// <param name="unlockAction">The action which is performed when the device is locked and a user hit the lock icon.</param>
        /// <param name="shareAction">The action which is performed when the share label is tapped</param>
        /// <param name="serviceRecordingAction"></param>
        /// <param name="viewConnectionState">Indicates whether connection state have to be shown.</param>
        /// <param name="availableWidth">The width available to display back text, title, icons...</param>
        public NavigationBarView(string titleText, string arrowLabelText, Action tapAction, Action unlockAction = null,
            Action shareAction = null, Func<Task> serviceRecordingAction = null, bool viewConnectionState = false, double availableWidth = double.NaN)
        {
            Initialize(titleText, arrowLabelText, tapAction, unlockAction, shareAction, serviceRecordingAction, viewConnectionState, availableWidth);
        }

        /// <summary>
        /// Initialize navigation bar.
        /// </summary>
        /// <param name="titleText">The title text</param>
        /// <param name="arrowLabelText">The text of the back arrow.</param>
        /// <param name="backAction">The action which is performed when the back button is tapped</param>
        /// <param name="unlockAction">The action which is performed when the device is locked and a user hit the lock icon.</param>
        /// <param name="shareAction">The action which is performed when the share label is tapped</param>
        /// <param name="serviceRecordingAction"></param>
        /// <param name="viewConnectionState">Indicates whether connection state have to be shown.</param>
        /// <param name="availableWidth">The width available to display back text, title, icons...</param>
        public void Initialize(string titleText, string arrowLabelText, Action backAction,
            Action unlockAction = null, Action shareAction = null, Func<Task> serviceRecordingAction = null,
            bool viewConnectionState = false, double availableWidth = double.NaN)
        {
            _unlockAction = unlockAction;
            _serviceRecordingAction = serviceRecordingAction;
            _isConnectionStateVisible = viewConnectionState;

            // NaN means no width was given; the screen width in pixels divided by the density
            // gives device-independent units, e.g. 1080 / 2.75 is about 393.
            if(double.IsNaN(availableWidth))
                _availableWidth = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            else
                _availableWidth = availableWidth;

            BackgroundColor = ZalvarenColors.TopBarBackgroundColor;
            // NavigationBar at most desired height
            Padding = 0;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            var content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(6, 0, 6, 0),
                Spacing = 0
            };

            var rowTapGestureRecognizer = new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // The whole row, and the title through the same recognizer, reacts to taps,
                    // but the back action only runs while back navigation is enabled.
                    if (IsBackNavEnabled)
                        backAction?.Invoke();           // Callback when back button is tapped
                })
            };

            content.GestureRecognizers.Add(rowTapGestureRecognizer);

            _backIcon = new Label
            {
                FontFamily = "ToolsIcons",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                Text = Device.RuntimePlatform == Device.Android ? JalvaVioIcon.Back_Android : JalvaVioIcon.Back_iOS,
                TextColor = ZalvarenColors.TextWhiteColor,
                IsVisible = _isBackNavEnabled,
                
                Padding = new Thickness()
                {
                    Left = -5,
                    Top = 0,
                    Right = -5,
                    Bottom = -1
                },
                Margin = new Thickness(Device.RuntimePlatform == Device.Android ? 12 : 5, 0, arrowLabelText != null ? 0 : 40, 0),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
            };

            // Unlike the row recognizer, this one calls the back action with no check of
            // IsBackNavEnabled, so taps on the arrow or back text always go back.
            var backIconTapGestureRecognizer = new TapGestureRecognizer()
            {
                Command = new Command(() => backAction?.Invoke())
            };

            _backIcon.GestureRecognizers.Add(backIconTapGestureRecognizer);
            content.Children.Add(_backIcon);

            if (arrowLabelText != null)
            {
                _backLabel = new Label
                {
                    Text = arrowLabelText,
                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                    TextColor = ZalvarenColors.TextWhiteColor,
                    IsVisible = _isBackNavEnabled,
                    Margin = new Thickness()
                    {
                        Left = 10,
                        Right = 5
                    },
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    MinimumWidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density
                };

                _backLabel.GestureRecognizers.Add(backIconTapGestureRecognizer);
                content.Children.Add(_backLabel);
            }

            // We use a TruncLabel instead of a normal Label, because the normal Label is not working
            // on iOS version 11.1 and above.
            _title = new TruncLabel
            {
                Text = titleText,
                FontSize = Device.RuntimePlatform == Device.Android ? Device.GetNamedSize(NamedSize.Small, typeof(TruncLabel)) : Device.GetNamedSize(NamedSize.Medium, typeof(TruncLabel)),
                TextColor = ZalvarenColors.TextWhiteColor,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = Device.RuntimePlatform == Device.Android ? LayoutOptions.StartAndExpand : LayoutOptions.CenterAndExpand
            };

            _title.GestureRecognizers.Add(rowTapGestureRecognizer);
            content.Children.Add(_title);

            _serviceRecordingIndicator = new Label()
            {
                Text = JalvaVioIcon.ServiceRecordingActive,
                TextColor = ZalvarenColors.ErrorColor,
                HeightRequest = 25,
                WidthRequest = 25,
                Margin = new Thickness() { Right = 10 },
                FontSize = 25,
                Style = ZalvarenImageStyles.GlyphStyle,
                IsVisible = false
            };

            _serviceRecordingIndicator.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () => await (_serviceRecordingAction?.Invoke() ?? Task.CompletedTask))
            });

            var animation = new Animation();
            var animationFirstHalf = new Animation(d => _serviceRecordingIndicator.Opacity = d, 1.0, 0.0, Easing.Linear);
            var animationLastHalf = new Animation(d => _serviceRecordingIndicator.Opacity = d, 0.0, 1.0, Easing.Linear);

            animation.Add(0.0, 0.5, animationFirstHalf);
            animation.Add(0.5, 1.0, animationLastHalf);

            // Runs forever at a 16 ms rate with a 1400 ms period: opacity falls from 1 to 0 in the
            // first 700 ms and rises back in the next 700 ms. It runs whether or not the marker is
            // visible.
            animation.Commit(_serviceRecordingIndicator, "ServiceRecordingActivity", 16, 1400, repeat: () => true);
        

            content.Children.Add(_serviceRecordingIndicator);

            // The recording state arrives as a message; SetTitle applies it to the marker and
            // recomputes the title width, because the marker takes space on the right.
            MessagingCenter.Subscribe<NormeBexConstants.Messages.IsServiceRecordingActiveMessage, bool>(this,
                NormeBexConstants.Messages.IsServiceRecordingActive,
                (_, isServiceRecordingActive) =>
                {
                    // The field is static, so a state received by one bar is also shown by every
                    // other bar the next time it calls SetTitle.
                    _isServiceRecordingActive = isServiceRecordingActive;
                    SetTitle(_title.Text, _backLabel?.Text);
                });

            _lockIcon = new Image
            {
                Source = DtmPicturesLib.GetImage("Misc.DeviceLocked.png"),
                HeightRequest = 32,
                WidthRequest = 38,
                IsVisible = false
            };

            if (unlockAction != null)
            {
                var lockTapGestureRecognizer = new TapGestureRecognizer()
                {
                    Command = new Command(unlockAction)
                };

                _lockIcon.GestureRecognizers.Add(lockTapGestureRecognizer);
                content.Children.Add(_lockIcon);
            }

            // Both connection icons are created together with OK shown first, and
            // SetConnectionState keeps exactly one of them visible.
            if (_isConnectionStateVisible)
            {
                _connectionStateIconOk = new Image
                {
                    Source = DtmPicturesLib.GetImage("Misc.SignalOkInv.png"),
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 20
                };

                content.Children.Add(_connectionStateIconOk);

                _connectionStateIconDisconnected = new Image
                {
                    Source = DtmPicturesLib.GetImage("Misc.SignalLost.png"),
                    HorizontalOptions = LayoutOptions.End,
                    IsVisible = false,
                    WidthRequest = 20
                };

                content.Children.Add(_connectionStateIconDisconnected);
            }

            // The share icon is never created here, so share visibility stays false and does not
            // affect the layout.
            _isShareVisible = false;

            Content = content;

            // Set the title if a text is not empty/null.
            if (!String.IsNullOrEmpty(titleText?.Trim()) || (!String.IsNullOrEmpty(arrowLabelText?.Trim())))
            {
                // When both texts are null, empty or whitespace, the initial layout pass is
                // skipped; the title label then keeps the title text as given.
                SetTitle(titleText, arrowLabelText);
            }
        }

        /// <summary>
        /// Refresh the available display with, title text with margin and
        /// other icons visibility based on recorded margins.
        /// </summary>
        public void Refresh(double availableWidth = double.NaN)
        {
            // NaN keeps the last known width, so Refresh() alone only recomputes the layout.
            if (!double.IsNaN(availableWidth))
            {
                _availableWidth = availableWidth;
            }

            SetTitle(_title.Text, _backLabel?.Text);
        }

        /// <summary>
        /// Set parameters for the title 
        /// </summary>
        /// <param name="titleText">The text for the title.</param>
        /// <param name="backButton">The text for the back button.</param>
        public void SetTitle(string titleText, string backButton)
        {
            // The label text is set to the title with a trailing space and then set again to the
            // plain title, so the Text property is changed even when the same title is set again.
            _title.Text = titleText + " ";
            if (_backLabel != null)
                _backLabel.Text = backButton;

            // On iOS the layout pass below depends on the marker's visibility, so the marker is
            // updated before the title margin is measured.
            _title.Text = titleText;

            _serviceRecordingIndicator.IsVisible = _isServiceRecordingActive;

            // Only iOS adapts the title; on Android its placement stays as set in Initialize.
            if (Device.RuntimePlatform == Device.iOS && titleText != null)
            {
               var titleMargin = GetTitleMargin(titleText);

                // A title that fits the width is centered; a title that does not fit fills the
                // remaining width.
                if (titleMargin.Item2)
                {
                    _title.HorizontalOptions = LayoutOptions.CenterAndExpand;
                }
                else
                {
                    _title.HorizontalOptions = LayoutOptions.FillAndExpand;
                }

                _title.Margin = new Thickness() { Right = titleMargin.Item1 };
            }
        }

        /// <summary>
        /// This <see cref="SetConnectionState(bool)"/> method sets the current connection state.
        /// </summary>
        /// <param name="isConnected">Indicates whether the device has connection.</param>
        public void SetConnectionState(bool isConnected)
        {
            // When the bar was built without connection state the icons are null, so the call is
            // ignored; the visibility change is posted to the main thread so it can be called from
            // any thread.
            if (_isConnectionStateVisible)
            {
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    // Connectionstate
                    if (isConnected)
                    {
                        _connectionStateIconDisconnected.IsVisible = false;
                        _connectionStateIconOk.IsVisible = true;
                    }
                    else
                    {
                        _connectionStateIconOk.IsVisible = false;
                        _connectionStateIconDisconnected.IsVisible = true;
                    }
                });
            }
        }

        /// <summary>
        /// Determines the optimal title margins.
        /// </summary>
        /// <returns>A <see cref="ValueTuple"/></returns>
        private (double, bool) GetTitleMargin(string titleText)
        {
            // The width of the arrow glyph is measured with its own icon font and size.
            var btnMargin = Ioc.Current.GetInstance<IPlatformSpecifics>().CalculateTextWidth(_backIcon.Text, _backIcon.FontFamily, (float)_backIcon.FontSize);
            var totalMargin = _backIcon.Margin.Left + btnMargin + _backIcon.Margin.Right;
			
            // margin keeps the total width on the left, arrow plus back text; totalMargin starts
            // with the same value and then drops by each visible icon on the right.
            var margin = totalMargin;
            if (_backLabel != null){
                totalMargin += _backLabel.Margin.Left + Ioc.Current.GetInstance<IPlatformSpecifics>().CalculateTextWidth(_backLabel.Text) + _backLabel.Margin.Right;
                margin = totalMargin;
            }

            // Each visible right-side icon takes away its requested width plus its right margin,
            // so the left and right widths balance out and the title can be centered on the whole
            // bar.
            if (IsShareVisible && _shareIcon != null)
            {
                totalMargin -= (_shareIcon.WidthRequest + _shareIcon.Margin.Right);
            }

            if (_lockIcon.IsVisible)
            {
                totalMargin -= (_lockIcon.WidthRequest + _lockIcon.Margin.Right);
            }

            if (_serviceRecordingIndicator.IsVisible)
            {
                totalMargin -= (_serviceRecordingIndicator.WidthRequest + _serviceRecordingIndicator.Margin.Right);
            }

            if ((_connectionStateIconOk != null) && _connectionStateIconOk.IsVisible)
            {
                totalMargin -= (_connectionStateIconOk.WidthRequest + _connectionStateIconOk.Margin.Right);
            }

            if ((_connectionStateIconDisconnected != null) && _connectionStateIconDisconnected.IsVisible)
            {
                totalMargin -= (_connectionStateIconDisconnected.WidthRequest + _connectionStateIconDisconnected.Margin.Right);
            }
			
            bool titleFitsWidth = true;
            // The title is measured with a default font; 10 more is added for the back icon glyph.
            var titleWidth = Ioc.Current.GetInstance<IPlatformSpecifics>().CalculateTextWidth(titleText, null, float.NaN, true) + 10; // 10 Margin because of the back icon gliph
            // The left width is counted twice, once in margin and once in totalMargin. For
            // example, left 60, right icons 35, title 150, available 393: 60 + 150 + 25 is 235, so
            // the title fits and the right margin is 25. When the sum is greater, the right margin
            // drops to 10 and the title fills the rest of the width.
            if (margin + titleWidth + totalMargin > _availableWidth)
            {
                titleFitsWidth = false;
                totalMargin = 10;
            }

            return (totalMargin, titleFitsWidth);
        }
    }
}
