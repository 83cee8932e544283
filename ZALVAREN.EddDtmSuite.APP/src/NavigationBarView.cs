/*
 * Navigation bar built as one horizontal row: back arrow, back text, a hidden spacer, the bold
 * title, then optional lock, activity and connection-signal icons. Later setters and methods only
 * change the text or visibility of these views. The arrow, the back text and the title share one
 * tap recognizer, so a tap on any of them runs tapAction. Which optional icons exist is fixed when
 * the bar is built. Connection updates are posted to the UI thread.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

using ZALVAREN.EddDtmSuite.APP;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using CyraRen;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class NavigationBarView : ContentView
    {
        Label title;
        Label arrowLabel;
        Image arrowIcon;

        ActivityIndicator activityIcon;
        Image shareIcon;
        Image lockIcon;
        Image connectionStateIconOk;
        Image connectionStateIconDisconnected;

        bool isTablet;
        bool isLandscape = false;

        bool isBackNavEnabled = false;
        bool isShareVisible = false;
        bool isDeviceLocked = false;
        /// <summary>
        /// Non-null only when an unlock action was given. It also decides whether lockIcon sits in
        /// the row, which is why IsDeviceLocked tests it.
        /// </summary>
        System.Action unlockAction;
        /// <summary>
        /// Set once by viewConnectionState. When it is false, both signal icons stay null and
        /// SetConnectionState does nothing.
        /// </summary>
        bool isConnectionStateVisible;

        public bool IsLandscape
        {
            get { return isLandscape; }
            set { isLandscape = value; }
        }

        public bool IsBackNavEnabled
        {
            get { return isBackNavEnabled; }
            // The back text's visibility is worked out from the widths measured at the moment of
            // setting. The arrow icon simply follows the flag.
            set
            {
                isBackNavEnabled = value;
                if (arrowLabel != null)
                {
                    arrowLabel.IsVisible = IsArrowLabelVisible();
                }
                arrowIcon.IsVisible = isBackNavEnabled;
            }
        }

        public bool IsShareVisible
        {
            get { return isShareVisible; }
            set
            {
                isShareVisible = value;
                if (shareIcon != null) shareIcon.IsVisible = isShareVisible;
            }
        }

        public bool IsDeviceLocked
        {
            get { return isDeviceLocked; }
            // lockIcon always exists, but only a bar built with an unlock action has it in the
            // row.
            set
            {
                isDeviceLocked = value;
                if (unlockAction != null) lockIcon.IsVisible = isDeviceLocked;
            }
        }

        public string Title
        {
            get { return title.Text; }
        }

        /// <summary>
        /// The optional icons are added after the title, in this order: lock when unlockAction is
        /// set, activity indicator for the device-list variant, then the two connection icons.
        /// </summary>
        public NavigationBarView(string titleText, string arrowLabelText, System.Action tapAction, System.Action unlockAction, System.Action shareAction, bool isTablet, bool viewConnectionState = false, bool isDeviceListView = false)
        {
            this.unlockAction = unlockAction;
            this.isTablet = isTablet;
            this.isConnectionStateVisible = viewConnectionState;

            BackgroundColor = AppConstants.NavigationBarBackgroundColor;
            
            Padding = new Thickness(0);
            HorizontalOptions = LayoutOptions.FillAndExpand;

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Command = new Command(tapAction);

            // Android tablets draw the arrow at scale 1. Android phones and all other platforms
            // use 1.5. Android also gets the larger left margin, 12 against 5.
            arrowIcon = new Image
            {
                Source = DtmPicturesLib.GetImage(Device.RuntimePlatform == Device.Android ? "Misc.BackDroid.png" : "Misc.Back.png"),
                Scale = Device.RuntimePlatform == Device.Android ? Device.Idiom == TargetIdiom.Tablet ? 1 : 1.5 : 1.5,
                IsVisible = isBackNavEnabled,
                Margin = new Thickness(Device.RuntimePlatform == Device.Android ? 12 : 5,0,4,0),
            };
            arrowIcon.GestureRecognizers.Add(tapGesture);
            StackLayout stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(6, 0, 6, 0),
                Spacing = 6
            };
            stack.Children.Add(arrowIcon);

            arrowLabel = new TruncLabel
            {
                Text = arrowLabelText, FontSize = 17, TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
            };
            arrowLabel.GestureRecognizers.Add(tapGesture);

            // Android puts the title right after the back text, and other platforms center it.
            // Both variants expand into the width that is left.
            title = new TruncLabel
            {
                Text = titleText, FontSize = 16, TextColor = Color.White, FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = Device.RuntimePlatform == Device.Android ? LayoutOptions.StartAndExpand : LayoutOptions.CenterAndExpand
            };
            title.GestureRecognizers.Add(tapGesture);

            if (arrowLabel != null)
            {
                stack.Children.Add(arrowLabel);
            }
            // Invisible spacer, 15 units wide, between the back text and the title.
            stack.Children.Add(new Label
            {
                WidthRequest = 15,
                IsVisible = false
            });
            stack.Children.Add(title);

			var tapGestureForUnlock = new TapGestureRecognizer();

            // Created even without an unlock action, so the IsDeviceLocked setter can use it. It
            // starts hidden and only joins the row when unlockAction is set.
            lockIcon = new Image
            {
                Source = DtmPicturesLib.GetImage("Misc.DeviceLocked.png"),
                HeightRequest = 32,
                WidthRequest = 38,
                IsVisible = false
            };

            if (unlockAction != null)
            {
                tapGestureForUnlock.Command = new Command(unlockAction);

                lockIcon.GestureRecognizers.Add(tapGestureForUnlock);
                stack.Children.Add(lockIcon);
            }

            if (isDeviceListView)
            {
                // Always spinning. Its width also counts in IsArrowLabelVisible.
                activityIcon = new ActivityIndicator
                {
                    HorizontalOptions = LayoutOptions.End,
                    HeightRequest = 32,
                    WidthRequest = 32,
                    IsRunning = true,
                    Color = Color.White
                };

                stack.Children.Add(activityIcon);
            }

            if (isConnectionStateVisible == true)
            {
                // The bar starts in the connected state: this icon shows, and the lost icon stays
                // hidden until SetConnectionState(false).
                connectionStateIconOk = new Image
                {
                    Source = DtmPicturesLib.GetImage("Misc.SignalOkInv.png"),
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 20
                };

                stack.Children.Add(connectionStateIconOk);

                connectionStateIconDisconnected = new Image
                {
                    Source = DtmPicturesLib.GetImage("Misc.SignalLost.png"),
                    HorizontalOptions = LayoutOptions.End,
                    IsVisible = false,
                    WidthRequest = 20
                };

                stack.Children.Add(connectionStateIconDisconnected);
            }

            isShareVisible = false;
            
            Content = stack;
            
            BackgroundColor = AppConstants.NavigationBarBackgroundColor;
        }

        /// <summary>
        /// The temporary text with a trailing space makes Text change twice, so a change is raised
        /// even when the new title equals the old one. The back text's visibility is not worked out
        /// again here.
        /// </summary>
        public void SetTitle(string titleText, string backButton)
        {
            title.Text = titleText + " ";

            if (arrowLabel != null)
            {
                arrowLabel.Text = backButton;
            }

            title.Text = titleText;
        }

        /// <summary>
        /// Hides the back text when the title, back text, arrow and activity indicator together are
        /// wider than 80% of the bar. Example: 100 + 80 + 30 = 210 is more than 0.8 × 250 = 200, so
        /// it is hidden on a 250-wide bar. On a 300-wide bar the limit is 240, and it shows.
        /// </summary>
        private bool IsArrowLabelVisible()
        {
            if (arrowLabel == null)
            {
                return false;
            }
            if (isBackNavEnabled == true)
            {
                if (title.Width + arrowLabel.Width + arrowIcon.Width + ( activityIcon !=null ? activityIcon.Width : 0) > this.Width * 0.8)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing unless the bar was built with connection icons. Otherwise it posts to the
        /// UI thread and shows exactly one of the two signal icons.
        /// </summary>
        internal void SetConnectionState(bool c)
        {
            if (isConnectionStateVisible == true)
            {
                Device.BeginInvokeOnMainThread(() =>
                    {
                        if (c == true)
                        {
                            connectionStateIconDisconnected.IsVisible = false;
                            connectionStateIconOk.IsVisible = true;
                        }
                        else
                        {
                            connectionStateIconOk.IsVisible = false;
                            connectionStateIconDisconnected.IsVisible = true;
                        }
                    }
                );
            }
        }
    }
}
