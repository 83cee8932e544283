/*
 * Draws a rounded coloured box with a centred white label whose text comes from a binding path and
 * source given by the caller. The same path also drives the badge's width, which grows with the
 * text length through BadgeWidthConverter, and its visibility, which BadgeVisibleValueConverter
 * turns off for null or empty text. The box colour follows the BoxColor property, which the
 * constructor sets to the error colour.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

using Zalvaren.App.View.Core.Styles;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class Badge : AbsoluteLayout
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text),
                                                                                        typeof(string),
                                                                                        typeof(Badge),
                                                                                        string.Empty,
                                                                                        defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty BoxColorProperty = BindableProperty.Create(nameof(BoxColor),
                                                                                            typeof(Color),
                                                                                            typeof(Badge),
                                                                                            ZalvarenColors.DefaultColor,
                                                                                            defaultBindingMode: BindingMode.OneWay);

        protected BoxView Box;

        protected Label Label;

        /// <summary>
        /// size sets the height and the base width, and the corner radius is half of it, so a
        /// one-character badge is a circle; badgeTextPath and badgeTextBindingSource feed the label
        /// text, width and visibility bindings.
        /// </summary>
        public Badge(double size, double fontSize, string badgeTextPath, object badgeTextBindingSource)
        {
            HeightRequest = size;
            WidthRequest = HeightRequest;

            Box = new BoxView()
            {
                CornerRadius = HeightRequest / 2
            };
            // The box colour follows this badge's own BoxColor, with this badge as the binding
            // source.
            Box.SetBinding(BoxView.BackgroundColorProperty, new Binding("BoxColor") { Source = this });

            // Proportional bounds 0,0,1,1 with AbsoluteLayoutFlags.All stretch the box over the
            // whole badge; the label uses the same bounds so its centred text sits on the box.
            Children.Add(Box, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

            Label = new Label
            {
                TextColor = ZalvarenColors.TextWhiteColor,
                FontSize = fontSize,

                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Label.SetBinding(Label.TextProperty, new Binding(badgeTextPath, BindingMode.OneWay, source: badgeTextBindingSource));

            Children.Add(Label, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

            // The converter is given WidthRequest, equal to size at this point, as its base width;
            // the binding then replaces the fixed width whenever the text changes.
            SetBinding(WidthRequestProperty, new Binding(badgeTextPath, BindingMode.OneWay, new BadgeWidthConverter(WidthRequest), source: badgeTextBindingSource));
            // The badge hides itself whenever the bound text is null or empty.
            SetBinding(IsVisibleProperty, new Binding(badgeTextPath, BindingMode.OneWay, new BadgeVisibleValueConverter(), source: badgeTextBindingSource));

            // Overrides the registered default, so a new badge shows the error colour until
            // BoxColor is set otherwise.
            BoxColor = ZalvarenColors.ErrorColor;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color BoxColor
        {
            get { return (Color)GetValue(BoxColorProperty); }
            set { SetValue(BoxColorProperty, value); }
        }
    }

    /// <summary>
    /// Widens the badge by 0.33 of the base width for each character beyond the first.
    /// </summary>
    internal class BadgeWidthConverter : IValueConverter
    {
        private const double WidthRatio = 0.33;
        private readonly double _baseWidth;

        public BadgeWidthConverter (
            double baseWidth
        ) {
            _baseWidth = baseWidth;
        }
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        ) {
            if (value is string text && text.Length > 1) {
                // With a base width of 20 and the text "123", the width is 20 * (1 + 0.33 * 2) =
                // 33.2; null, non-string and one-character values keep 20.
                return _baseWidth * (1 + WidthRatio * (text.Length - 1));
            }
            return _baseWidth;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        ) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Shows the badge only for a non-empty string; a non-string value becomes null through as and
    /// hides it.
    /// </summary>
    internal class BadgeVisibleValueConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        ) {
            var text = value as string;
            return !string.IsNullOrEmpty(text);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        ) {
            throw new NotImplementedException();
        }
    }
}
