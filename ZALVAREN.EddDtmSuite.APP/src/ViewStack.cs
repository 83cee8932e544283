/*
 * An AbsoluteLayout that keeps a stack of full-size pages with at most one modal popup layer on
 * top. Pages are pushed as the last child, sliding in from the right edge, and popped by sliding
 * the last child out to the right and then removing it; the first child, set by Initialize, is the
 * base page that PopAllViews keeps. ShowPopup adds a dimming filter child and then a framed popup
 * child above the pages, and PopView and DismissPopup remove these before touching pages. The
 * popup is repositioned through a stored top-position function whenever the popup or the stack
 * changes size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace ZALVAREN.EddDtmSuite.APP
{//===IMPLEMENTATION===
    /// <summary>
    /// Z-order follows Children order, so the last child is the visible top of the stack.
    /// </summary>
    public class ViewStack : AbsoluteLayout
    {
        //_________________________________ lifetime _________________________________

        public ViewStack()
        {
            this._isPortrait = true;
            // Starting at 0 makes the first OnSizeAllocated with a width above 1 count as a width
            // change, which sets the portrait flag.
            this._lastWidth = 0;
            this.BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
        }

        //_________________________________ implementation _________________________________

        public void Initialize(View view)
        {

            // Every existing child is removed, so the given view becomes the only base page,
            // filling the layout through proportional bounds (0,0,1,1).
            this.Children.Clear();
            AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
            this.Children.Add(view);
        }

        public IEnumerable<View> GetViewList()
        {
            // ToArray returns a copy, so later pushes and pops do not change what the caller is
            // iterating.
            return this.Children.ToArray();
        }

        public void PushView(View view, Action continueWith, bool animated = true)
        {

            // The animations below use these absolute sizes, so a resize during the slide only
            // takes effect once the page switches back to proportional bounds.
            this._width = this.Width;
            this._height = this.Height;

            if (animated)
            {
                AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.None);
                // The page starts just past the right edge, at x equal to the stack width.
                AbsoluteLayout.SetLayoutBounds(view, new Rectangle(this._width, 0, this._width, this._height));
                this.Children.Add(view);

                // x runs from the width down to 0 over 500 ms at 16 ms steps; with a width of 400
                // the page slides from 400 to 0.
                this.Animate("expand", x =>
                {
                    AbsoluteLayout.SetLayoutBounds(view, new Rectangle(x, 0, this._width, this._height));
                }, this._width, 0, 16, 500, Easing.CubicOut, (d, b) =>
                {
                    // Going back to proportional bounds lets the page follow later size changes.
                    AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
                    AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
                    continueWith?.Invoke();
                });
            }
            else
            {
                AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
                this.Children.Add(view);
                continueWith?.Invoke();
            }
        }

        public void PopView(Action continueWith = null, bool animated = true)
        {

            this._width = this.Width;
            this._height = this.Height;

            // Last throws InvalidOperationException when the stack has no children.
            var view = this.Children.Last();

            // A visible popup is always the top child, so it is removed first, without animation.
            if (view == this._popupContent)
            {
                this.Children.Remove(view);
                this._popupContent = null;
                view = this.Children.LastOrDefault();
            }

            // Because the filter sits directly under the popup, one PopView call with a popup
            // showing removes the popup, the filter and also the page beneath them.
            if (view == this._backgroundFilter)
            {
                this._popupContent = null;
                this._backgroundFilter = null;
                this.Children.Remove(view);
                view = this.Children.LastOrDefault();
            }

            // With nothing left to pop, continueWith is not called.
            if (view == null)
                return;

            if (animated)
            {
                // Absolute bounds at the current size are needed so x can be animated.
                AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, this._width, this._height));

                // x runs from 0 to the width with CubicIn, sliding the page off to the right.
                this.Animate("expand", x =>
                {
                    AbsoluteLayout.SetLayoutBounds(view, new Rectangle(x, 0, this._width, this._height));
                }, 0, this._width, 16, 500, Easing.CubicIn, (d, b) =>
                {
                    // The page stays the last child until the animation finishes.
                    this.Children.Remove(view);
                    if (continueWith != null)
                    {
                        continueWith.Invoke();
                    }
                });
            }
            else
            {
                this.Children.Remove(view);
                continueWith?.Invoke();
            }
        }

        public void PopAllViews()
        {
            // Children are removed from the top until only the first one remains, with no
            // animation and no callback.
            while (this.Children.Count > 1)
            {
                this.Children.Remove(this.Children.Last());
            }
        }

        public bool IsPopupVisible => this._popupContent != null;

        public object GetPopupViewModel()
        {
            if (this._popupContent == null)
                return null;
            // This is popupView's own BindingContext, which ShowPopup copies onto the Frame.
            return this._popupContent.BindingContext;
        }

        public async Task ShowPopupAtTop(View popupView, double offset)
        {
            await this.ShowPopup(popupView, () => offset);
        }

        public async Task ShowPopupAtCenter(View popupView)
        {
            // For a stack 800 high and a popup 300 high the top is 400 - 150 = 250.
            await this.ShowPopup(popupView, () => this.Height / 2 - this.GetHeight() / 2);
        }

        public async Task ShowPopupAtCenterWithKeyboard(View popupView)
        {
            // dVal is subtracted from the stack height and the popup is centered in the rest; iOS
            // uses fixed values by idiom and orientation, other platforms use two thirds of the
            // height in portrait and half in landscape.
            Func<double> fc = () =>
            {
                double dVal = this.Height / 2;
                var isL = this.Width > this.Height;
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        switch (Device.Idiom)
                        {
                            case TargetIdiom.Tablet:
                                dVal = isL ? 264 : 352;
                                break;
                            default:
                                dVal = isL ? 162 : 226;
                                break;
                        }
                        break;
                    default:
                        if (!isL)
                        {
                            dVal = this.Height / 3 * 2;
                        }
                        break;
                }

                // Android portrait, height 900: dVal is 600, so with a 200-high popup val is 150 -
                // 100 = 50; with a 400-high popup it would be -50 and is raised to 20.
                double val = (this.Height - dVal) / 2 - this.GetHeight() / 2;
                return val > 20 ? val : 20;

            };
            await this.ShowPopup(popupView, fc);
        }

        public async Task ShowPopup(View popupView, Func<double> topPosition)
        {

            this._width = this.Width;
            this._height = this.Height;
            // The function is stored, not its result, so each later SetPopupPosition call
            // evaluates it again against the current sizes.
            this._topPosition = topPosition;

            // Any earlier popup and filter are removed first, keeping at most one popup layer.
            await this.DismissPopup();

            this._popupContent = new Frame
            {
                BindingContext = popupView.BindingContext,
                Padding = 4,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Content = popupView,
                HasShadow = true,
                BorderColor = ZalvarenColors.LightGrayColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            this._popupContent.SizeChanged += PopupContent_SizeChanged;

            // Tooltip visibility follows the portrait flag only when the binding context is an
            // AmTextInput.
            var vm = this._popupContent.BindingContext as AmTextInput;
            if (vm != null)
            {
                vm.ToolTipIsVisible = this._isPortrait;
            }

            this._backgroundFilter = new ContentView
            {
                BackgroundColor = ZalvarenColors.ParametrizationTextColor,
                Opacity = 0.0,
                WidthRequest = DeviceDisplay.MainDisplayInfo.Width,
                HeightRequest = DeviceDisplay.MainDisplayInfo.Height,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            this._backgroundFilter.GestureRecognizers.Add(new TapGestureRecognizer());
            AbsoluteLayout.SetLayoutFlags(this._backgroundFilter, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(this._backgroundFilter, new Rectangle(0, 0, 1, 1));
            this.Children.Add(this._backgroundFilter);
            // The 250 ms fade to 0.3 opacity is awaited before the popup is added.
            await this._backgroundFilter.FadeTo(0.3, 250);

            // Checked again because a PopView or DismissPopup during the awaited fade can clear
            // _popupContent, in which case the popup is never added.
            if (this._popupContent != null)
            {
                this.Children.Add(this._popupContent);
                // Before measurement the frame may have no size yet; the SizeChanged handler
                // repositions it once it is measured.
                this.SetPopupPosition(0);
                this.UpdateChildrenLayout();
                this._popupContent.Focus();
                this.FocusFirstEntry(this._popupContent);
            }

        }

        public async Task DismissPopup()
        {
            // Without a popup this does nothing.
            if (this._popupContent != null)
            {
                // Only iOS fades popup and filter out over 250 ms; other platforms remove them at
                // once.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await Task.WhenAll(
                       this._popupContent.FadeTo(0.0, 250),
                       this._backgroundFilter.FadeTo(0.0, 250));
                }

                // Checked again since another dismissal may have cleared the field during the
                // awaited fade.
                if (this._popupContent != null)
                {
                    this.Children.Remove(this._popupContent);
                }
                this._popupContent = null;
                if (this._backgroundFilter != null)
                {
                    this.Children.Remove(this._backgroundFilter);
                }
                this._backgroundFilter = null;

            }
        }

        public void SetPopupPosition(double additionalHeight = 0d)
        {

            if (this._popupContent != null)
            {
                AbsoluteLayout.SetLayoutFlags(this._popupContent, AbsoluteLayoutFlags.None);
                // Horizontally centered: stack 400 wide, popup 300 wide gives x = 50; the top is 0
                // when no function is stored, and additionalHeight is added to the clamped height.
                AbsoluteLayout.SetLayoutBounds(this._popupContent, new Rectangle(this.Width / 2 - this.GetWidth() / 2,
                    this._topPosition == null ? 0 : this._topPosition(),
                    this.GetWidth(),
                    this.GetHeight() + additionalHeight));
            }
        }

        private double GetWidth()
        {
            // The measured width is raised to MinimumWidthRequest, then capped 10 below the stack
            // width; a 400-wide popup in a 320-wide stack gets 310.
            double dVal = this._popupContent.Width;
            if (dVal < this._popupContent.MinimumWidthRequest)
                dVal = this._popupContent.MinimumWidthRequest;
            if (dVal > this.Width - 10)
                dVal = this.Width - 10;
            return dVal;
        }

        private double GetHeight()
        {
            // The height is only capped, 20 below the stack height, with no minimum.
            double dVal = this._popupContent.Height;
            if (dVal > this.Height - 20)
                dVal = this.Height - 20;
            return dVal;
        }

        /// <summary>
        /// Depth-first search that focuses the first Entry and stops; Layout children are visited
        /// in order, and ContentView covers Frame, so the popup frame's content is searched. A null
        /// Content matches no case and returns false.
        /// </summary>
        private bool FocusFirstEntry(View view)
        {
            if (view is Entry)
            {
                (view as Entry).Focus();
                return true;
            }
            else
            {
                if (view is Layout<View>)
                {
                    var layout = view as Layout<View>;
                    foreach (var v in layout.Children)
                    {
                        if (this.FocusFirstEntry(v))
                        {
                            return true;
                        }
                    };
                }
                else if (view is ContentView)
                {
                    if (this.FocusFirstEntry((view as ContentView).Content))
                    {
                        return true;
                    }
                }
                else if (view is ScrollView)
                {
                    if (this.FocusFirstEntry((view as ScrollView).Content))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Changes of 1 unit or less are ignored so small layout jitter does not redo the
            // orientation check.
            if (Math.Abs(width - this._lastWidth) > 1) // Width has changed
            {
                if (Device.Idiom != TargetIdiom.Tablet)
                {
                    // Tablets keep their current flag. The rule counts slightly wide shapes as
                    // portrait: 900 wide by 800 high gives 960 > 900, so portrait.
                    this._isPortrait = height * 1.2 > width;
                    if (this._popupContent != null)
                    {
                        var vm = this._popupContent.BindingContext as AmTextInput;
                        if (vm != null)
                        {
                            vm.ToolTipIsVisible = this._isPortrait;
                        }
                    }
                }
            }
            this._lastWidth = width;
            // Runs on every size allocation; it does nothing when no popup is shown.
            this.SetPopupPosition();
        }

        //_________________________________ members _________________________________

        private void PopupContent_SizeChanged(object sender, EventArgs e)
        {
            this.SetPopupPosition();
        }

        //===MEMBER VARIABLES===
        double _width, _height;
        /// <summary>
        /// Non-null exactly while a popup is shown; IsPopupVisible reads it.
        /// </summary>
        View _popupContent;
        View _backgroundFilter;
        bool _isPortrait;
        double _lastWidth;
        /// <summary>
        /// Computes the popup's top edge; set by ShowPopup and read by SetPopupPosition.
        /// </summary>
        Func<double> _topPosition;
    }

    public class StateValueConverter : IValueConverter
    {//===IMPLEMENTATION===
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // True maps to opacity 0.8 and false to 1.0; a null or non-bool value makes the cast
            // throw.
            return (bool)value ? 0.8 : 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class EnabledValueConverter : IValueConverter
    {//===IMPLEMENTATION===
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // True maps to full opacity 1.0 and false to 0.3; the cast throws on null or non-bool
            // input.
            return (bool)value ? 1.0 : 0.3;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
