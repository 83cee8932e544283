/*
 * Builds Xamarin.Forms styles in code for images, icon-font glyph labels and a small bordered
 * frame, each exposed through a static property. Every property constructs a new Style object on
 * each read, so callers never share an instance and each read allocates afresh. The image styles
 * load embedded resources by manifest name, and colors come from ZalvarenColors. The two derived
 * glyph styles layer size overrides onto GlyphStyle through BasedOn, which rebuilds the base style
 * whenever they are read.
 */
namespace Zalvaren.App.View.Core.Styles
{
    using Xamarin.Forms;

    public static class ZalvarenImageStyles
    {
        /// <summary>
        /// A height of 5 combined with FillAndExpand and AspectFill stretches the bitmap across the
        /// available width as a thin strip, cropping it rather than letterboxing.
        /// </summary>
        public static Style GradientShadowStyle => new Style(typeof(Image))
        {
            Setters =
            {
                new Setter { Property = Image.SourceProperty, Value = ImageSource.FromResource("Zalvaren.App.View.Core.Images.FadeBarGrey.png") },
                new Setter { Property = Image.HeightRequestProperty, Value = 5 },
                new Setter { Property = Image.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                new Setter { Property = Image.AspectProperty, Value = Aspect.AspectFill },
                new Setter { Property = Image.BackgroundColorProperty, Value = ZalvarenColors.DefaultBackgroundColor },
            },
        };

        /// <summary>
        /// The resource string must match the embedded resource's manifest name exactly; the image
        /// sits in a fixed 15x15 box, centered vertically.
        /// </summary>
        public static Style DisclosureIndicatorStyle => new Style(typeof(Image))
        {
            Setters =
            {
                new Setter { Property = Image.SourceProperty, Value = ImageSource.FromResource("Zalvaren.App.View.Core.Images.DisclosureIndicator2.png") },
                new Setter { Property = Image.HeightRequestProperty, Value = 15 },
                new Setter { Property = Image.WidthRequestProperty, Value = 15 },
                new Setter { Property = Image.VerticalOptionsProperty, Value = LayoutOptions.Center },
            },
        };

        /// <summary>
        /// Same layout as DisclosureIndicatorStyle but at 30x30 with a different image, so
        /// switching a view between the two also changes its size.
        /// </summary>
        public static Style DisclosureIndicatorCheckedStyle => new Style(typeof(Image))
        {
            Setters =
            {
                new Setter { Property = Image.SourceProperty, Value = ImageSource.FromResource("Zalvaren.App.View.Core.Images.CheckmarkGreen.png") },
                new Setter { Property = Image.HeightRequestProperty, Value = 30 },
                new Setter { Property = Image.WidthRequestProperty, Value = 30 },
                new Setter { Property = Image.VerticalOptionsProperty, Value = LayoutOptions.Center },
            },
        };

        /// <summary>
        /// Serves as the base for GlyphRadioButtonStyle and GlyphTableActionStyle, so any setter or
        /// trigger changed here carries into both unless they set the same property themselves.
        /// </summary>
        public static Style GlyphStyle
        {
            get
            {
                var style = new Style(typeof(Label));
                style.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "ToolsIcons" });
                // Written as doubles (30d) because FontSize, HeightRequest and WidthRequest are
                // double-typed bindable properties.
                style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 30d });
                style.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = ZalvarenColors.VisualElementsColor });
                style.Setters.Add(new Setter { Property = Label.HeightRequestProperty, Value = 38d });
                style.Setters.Add(new Setter { Property = Label.WidthRequestProperty, Value = 38d });
                style.Setters.Add(new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center });
                style.Setters.Add(new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.Center });
                // While the label's IsEnabled is false, the text turns TextLightGreyColor; once it
                // is enabled again, the color reverts to VisualElementsColor from the setter
                // above.
                style.Triggers.Add(new Trigger(typeof(Label))
                {
                    Property = Xamarin.Forms.VisualElement.IsEnabledProperty,
                    Value = false,
                    Setters =
                    {
                        new Setter { Property = Label.TextColorProperty, Value = ZalvarenColors.TextLightGreyColor },
                    },
                });
                return style;
            }
        }

        /// <summary>
        /// Overrides only sizing, moving the font from 30 to 28 and the box from 38x38 to 28x28;
        /// font family, color, centering and the disabled trigger come from GlyphStyle.
        /// </summary>
        public static Style GlyphRadioButtonStyle => new Style(typeof(Label))
        {
            BasedOn = GlyphStyle,
            Setters =
            {
                new Setter { Property = Label.FontSizeProperty, Value = 28d },
                new Setter { Property = Label.HeightRequestProperty, Value = 28d },
                new Setter { Property = Label.WidthRequestProperty, Value = 28d },
            },
        };

        /// <summary>
        /// Same pattern as the radio-button variant, but larger: font 48 in a 48x48 box instead of
        /// the base 30 and 38.
        /// </summary>
        public static Style GlyphTableActionStyle => new Style(typeof(Label))
        {
            BasedOn = GlyphStyle,
            Setters =
            {
                new Setter { Property = Label.FontSizeProperty, Value = 48d },
                new Setter { Property = Label.HeightRequestProperty, Value = 48d },
                new Setter { Property = Label.WidthRequestProperty, Value = 48d },
            },
        };

        /// <summary>
        /// A 28x28 centered square with a padding of 1, which leaves a one-unit inset between the
        /// LightGrayColor border and any content, with corners rounded to 4 and no shadow.
        /// </summary>
        public static Style ColorBoxStyle => new Style(typeof(Frame))
        {
            Setters =
            {
                new Setter { Property = Frame.WidthRequestProperty, Value = 28 },
                new Setter { Property = Frame.HeightRequestProperty, Value = 28 },
                new Setter { Property = Frame.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                new Setter { Property = Frame.VerticalOptionsProperty, Value = LayoutOptions.Center },
                new Setter { Property = Frame.PaddingProperty, Value = 1 },
                new Setter { Property = Frame.CornerRadiusProperty, Value = 4f },
                new Setter { Property = Frame.HasShadowProperty, Value = false },
                new Setter { Property = Frame.BorderColorProperty, Value = ZalvarenColors.LightGrayColor },
            },
        };
    }
}
