/*
 * Radio-button style option lists. OptionGroup points each OptionData's SelectCommand at its own
 * selection logic, clears the other options when one is chosen and reports the choice through
 * SelectionChanged. OptionImageViewFactory builds one tappable row per option, with the row's
 * image bound to IsSelected through OptionImageConverter, so each IsSelected notification swaps
 * the picture. Build the rows after the group, because each row copies SelectCommand when it is
 * created.
 */
using System;
using System.Linq;

using System.ComponentModel;
using Xamarin.Forms;


using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Helpers;
using CyraRen;

namespace ZALVAREN.EddDtmSuite.APP
{
    class OptionGroup
    {
        /// <summary>
        /// Each lambda captures its own loop variable, so tapping a row selects that row's option.
        /// The caller's array is kept as Options.
        /// </summary>
        public OptionGroup(OptionData[] opt)
        {
            Options = opt;

            foreach (var option in opt)
            {
                option.SelectCommand = new Command(() =>
                {
                    OnSelect(option);
                });
            }
        }

        /// <summary>
        /// Returns the first option whose flag is set, or null when none is.
        /// </summary>
        public OptionData Selected { get { return Options.FirstOrDefault((o) => o.IsSelected); } }

        public Action<OptionData> SelectionChanged { get; set; }
        public OptionData[] Options { get; private set; }

        /// <summary>
        /// Selects in code: only sel ends up selected, and null clears all. Every option is
        /// notified. Runs on the caller's thread, ignores IsEnabled and does not raise
        /// SelectionChanged.
        /// </summary>
        public void Select(OptionData sel)
        {
            foreach (var o in Options)
            {
                o.IsSelected = o == sel;
                o.SendPropertyChanged("IsSelected"); // always as we have updateed Selected property;
            }
        }

        /// <summary>
        /// Tap path: disabled options are ignored. The update is posted to the UI thread and
        /// notifies only options whose flag flipped. SelectionChanged is raised even if opt was
        /// already selected.
        /// </summary>
        private void OnSelect(OptionData opt)
        {
            if (opt.IsEnabled == false)
                return;

            Device.BeginInvokeOnMainThread(() =>
                {
                    foreach (var o in Options)
                    {
                        // Holds the old value. Tapping B while A is selected notifies A and B, but
                        // not an unchanged C.
                        bool changed = o.IsSelected;
                        o.IsSelected = (o == opt);
                        if (changed != o.IsSelected)
                        {
                            o.SendPropertyChanged("IsSelected");
                        }
                    }
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(opt);
                    }
                }
            );
        }
    }

    class OptionImageConverter : IValueConverter
    {
        /// <summary>
        /// value must be a boxed bool, or the cast throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value)
            {
                return DtmPicturesLib.GetImage("Misc.radio1.png");
            }
            else
            {
                return DtmPicturesLib.GetImage("Misc.radio0.png");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    class OptionImageViewFactory
    {
        /// <summary>
        /// The row holds the image, then either the title alone or the title above the info text
        /// when InfoText is not empty. The whole row carries the tap.
        /// </summary>
        public static View CreateOption(OptionData option, OptionImageConverter optionConverter)
        {
            var tapGesture = new TapGestureRecognizer()
            {
                Command = option.SelectCommand
            };

            Label title = new Label() {
                Text = option.LabelText,
                FontSize = AppConstants.ParameterNameFontSize,
                VerticalOptions = LayoutOptions.Center
            };
            Label info = new Label() { Text = option.InfoText, FontSize = AppConstants.SmallTextFontSize };

            Image image = new Image() { WidthRequest = 28, HeightRequest = 28, BindingContext = option };
            // One-way binding, refreshed by the SendPropertyChanged calls in OptionGroup.
            image.SetBinding(Image.SourceProperty, "IsSelected", BindingMode.OneWay, optionConverter);

            var stack = new StackLayout() { Orientation = StackOrientation.Horizontal , Margin=new Thickness(0,8,0,8) };
            stack.Children.Add(image);

            if (!string.IsNullOrEmpty(option.InfoText))
            {
                stack.Children.Add(new StackLayout() { Spacing = 0, Orientation = StackOrientation.Vertical, Padding = new Thickness(0, 4, 0, 0),
                    Children = { title, info}
                });
            }
            else
            {
                stack.Children.Add(title);
            }

            stack.GestureRecognizers.Add(tapGesture);

            // Disabled rows are only dimmed. The tap still fires, and OnSelect ignores it.
            if (!option.IsEnabled)
                stack.Opacity = 0.25;

            return stack;
        }
    }
}
