/*
 * RelativeLayout that holds a page's main content and at most one modal popup above it. ShowPopup
 * replaces any open popup and wraps the new view in a full-size translucent filter. The filter's
 * constraints recompute the popup's size (GetWidth, GetHeight) and its top position (a
 * caller-supplied function) on each layout. ShowPopup then fades the filter in and focuses the
 * first Entry it finds. DismissPopup fades both out and detaches them. On phones, OnSizeAllocated
 * keeps a portrait flag that drives the tooltip of an AmTextInput binding context. The file also
 * holds a one-way bool-inverting converter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class PopupLayout : RelativeLayout
    {
        View mainContent;
        /// <summary>
        /// Also serves as the open-popup flag: it is non-null from ShowPopup until DismissPopup.
        /// </summary>
        View popupContent;
        RelativeLayout backgroundFilter;

        public View Content
        {
            get { return mainContent; }
            // Removes the old main view and sizes the new one to this layout's bounds.
            set
            {
                if (mainContent != null)
                {
                    Children.Remove(mainContent);
                }

                mainContent = value;
                this.Children.Add(mainContent, () => this.Bounds);
            }
        }

        public bool IsPopupActive { 
            get { 
                return popupContent != null; 
            } 
        }

        public async Task ShowPopupAtTop(View popupView, double offset)
        {
            await ShowPopup(popupView, () =>
            {
                // A fixed 20 units from the top, plus the caller's offset.
                return 20 + offset;
            });
        }

        public async Task ShowPopupAtCenter(View popupView)
        {
            await ShowPopup(popupView, () =>
            {
                // Centers the popup vertically using its clamped height. With Height 600 and a
                // popup 200 high, the top is 300 - 100 = 200.
                return Height/2 - GetHeight() / 2;
            });
        }

        public async Task ShowPopupAtCenterWithKeyboard(View popupView)
        {
            Func<double> position = () =>
            {
                // Half the height is the default. Android in landscape keeps it.
                double visibleSpace = Height / 2;

                bool isLandscape = Width > Height;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    switch (Device.Idiom)
                    {
                        case TargetIdiom.Tablet:
                            visibleSpace = isLandscape ? 264 : 352; // landscape /portrait
                            break;
                        case TargetIdiom.Phone:
                            visibleSpace = isLandscape ? 162 : 226;
                            break;
                    }
                }
                else // android
                {
                    if (isLandscape == false)
                    {
                        visibleSpace = 2 * Height / 3;
                    }
                }

                // Centers the popup in the top (Height - visibleSpace) band. An iOS phone in
                // portrait with Height 600 and a popup 200 high gives (600 - 226) / 2 - 100 = 87.
                // On Android in portrait, (600 - 400) / 2 - 100 = 0, which is raised to the
                // minimum of 20.
                double topCoordinate = (Height - visibleSpace) / 2 - GetHeight() / 2;
                topCoordinate = topCoordinate > 20 ? topCoordinate : 20;

                return topCoordinate;
            };

            await ShowPopup(popupView, position);
        }



        // set the size of the popup before positioning it
        double GetWidth()
        {
            // Takes the requested width, raises it to MinimumWidthRequest, then caps it at the
            // layout width minus 10. The cap comes last and wins: request 50, minimum 200, layout
            // 180 gives 170. popupContent must be set.
            double w = popupContent.GetSizeRequest(Width, Height).Request.Width;
            if (w < popupContent.MinimumWidthRequest)
            {
                w = popupContent.MinimumWidthRequest;
            }
            if (w > this.Width - 10)
            {
                w = this.Width - 10;
            }
            return w;
        }

        double GetHeight()
        {
            // Caps the requested height at the layout height minus 20. Unlike the width, there is
            // no minimum.
            double h = popupContent.GetSizeRequest(Width, Height).Request.Height;
            if (h > this.Height - 20)
            {
                h = this.Height - 20;
            }
            return h;
        }

        /// <summary>
        /// topPosition is called on every layout pass, so the position follows size changes.
        /// </summary>
        public async Task ShowPopup(View popupView, Func<double>topPosition)
        {
            // Only one popup at a time: an open one is faded out and removed first.
            if (popupContent != null)
            {
                await DismissPopup();
            }

            popupContent = popupView;
            AmTextInput model = popupContent.BindingContext as AmTextInput;
            if (model != null)
            {
                // The portrait flag only changes on phones, so elsewhere it stays true.
                model.ToolTipIsVisible = isPortrait;
            }

            // Starts fully transparent so the FadeTo below can animate it in. The 0.4 alpha tints
            // the content beneath.
            backgroundFilter = new RelativeLayout
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.4),
                Opacity = 0
            };


            backgroundFilter.GestureRecognizers.Add(new TapGestureRecognizer
                {
                });

            // Horizontally centered at x = Width / 2 - GetWidth() / 2.
            backgroundFilter.Children.Add(popupContent,
                    Constraint.RelativeToParent(p => 
                        {
                            return this.Width / 2 - GetWidth() / 2;
                        }),
                    Constraint.RelativeToParent(p => 
                    {
                        return topPosition.Invoke();
                    }),
                    Constraint.RelativeToParent(p => 
                    {
                        return GetWidth();
                    }),
                    Constraint.RelativeToParent(p =>
                    {
                        return GetHeight();
                    })
                );

            Children.Add(backgroundFilter, 
                Constraint.Constant(0), 
                Constraint.Constant(0), 
                Constraint.RelativeToParent(p => p.Width), 
                Constraint.RelativeToParent(p => p.Height));

            // Puts the filter last in child order so it draws over the main content, then forces a
            // layout so the constraints apply before the focus and the fade.
            RaiseChild(backgroundFilter);
            UpdateChildrenLayout();

            popupContent.Focus();

            await backgroundFilter.FadeTo(1, 250);

            // Runs only after the 250 ms fade has finished.
            FocusFirstEntry(popupContent);
        }

        /// <summary>
        /// Depth-first search. It goes into Layout&lt;View&gt; children in order and into the
        /// single Content of ContentView and ScrollView. It returns true at the first Entry
        /// focused, which stops the search.
        /// </summary>
        private bool FocusFirstEntry(View view)
        {
            if (view is Entry)
            {
                (view as Entry).Focus();
                return true;
            }
            else if (view is Layout<View>)
            {
                foreach (var child in (view as Layout<View>).Children)
                {
                    if (FocusFirstEntry(child))
                    {
                        return true;
                    }
                }
            }
            else if (view is ContentView)
            {
                if (FocusFirstEntry((view as ContentView).Content))
                {
                    return true;
                }
            }
            else if (view is ScrollView)
            {
                if (FocusFirstEntry((view as ScrollView).Content))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing when no popup is open. Both fades run together. Opacity is set back to 1 so
        /// the same view can be shown again, and clearing popupContent makes IsPopupActive false.
        /// </summary>
        public async Task DismissPopup()
        {
            if (popupContent != null)
            {
                await Task.WhenAll(popupContent.FadeTo(0, 250), backgroundFilter.FadeTo(0, 250));

                backgroundFilter.Children.Remove(popupContent);
                Children.Remove(backgroundFilter);
                popupContent.Opacity = 1;
                popupContent = null;
            }
        }

        /// <summary>
        /// Width at the last allocation, so passes whose width moved by 1 or less are skipped.
        /// </summary>
        double lastWidth = 0;
        bool isPortrait = true;

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (Math.Abs(width - lastWidth) > 1)
            {
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    // A 400 × 700 phone gives 840 > 400, so portrait. A 700 × 400 phone gives 480
                    // < 700, so landscape. A near-square 450 × 400 gives 480 > 450, so it still
                    // counts as portrait. An open AmTextInput popup is updated at once.
                    isPortrait = height * 1.2 > width;
                    if (popupContent != null)
                    {
                        AmTextInput model = popupContent.BindingContext as AmTextInput;
                        if (model != null)
                        {
                            model.ToolTipIsVisible = isPortrait;
                        }
                    }
                }
            }
            lastWidth = width;
        }
    }

    /// <summary>
    /// Negates a bool for one-way bindings. The cast throws on null or non-bool values, and
    /// ConvertBack is not supported.
    /// </summary>
    public class BoolInvertConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
