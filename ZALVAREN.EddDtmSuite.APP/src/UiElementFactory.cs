/*
 * Builds the Xamarin.Forms views for the app's parameter pages. CreateElement tests the runtime
 * type of each UiElement model in a fixed order and builds a row whose controls bind back to that
 * element. Most branches pass their content to CreateCell, which adds a separator line,
 * indentation, an optional status icon and an optional disclosure arrow, and binds the whole row's
 * visibility. The image, generic table and unknown-type branches return their own layouts instead.
 * Static helpers build the comment popup, device list rows for scan lists and a separator line,
 * and map a page id to its page view. Converters kept in fields are shared by every row one
 * factory instance builds, and the two weekday converters are only created when first needed.
 */
using System;
using System.Linq;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Essentials;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Pages;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.ZalvarenControls;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.Converters;
using static ZALVAREN.EddDtmSuite.APP.Model.AppConstants;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using DeviceListItem = ZALVAREN.EddDtmSuite.APP.Model.VvoDevice;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// The only instance state is a set of converter objects, so every row built by one factory
    /// shares them. The public static helpers below need no instance at all.
    /// </summary>
    class UiElementFactory
    {
        /// <summary>
        /// Serves the image, overlay and picture box source bindings. In the overlay case the same
        /// object also receives each layer's index as converter parameter.
        /// </summary>
        private readonly PageImageConverter _pageImageConverter = new PageImageConverter();
        /// <summary>
        /// Used only in CreateCell, where menu item rows with ShowStatusIcon bind StatusIconValue
        /// through it to a 32 by 32 status image.
        /// </summary>
        private readonly NamurIconSourceConverter _statusIconConverter = new NamurIconSourceConverter();
        /// <summary>
        /// Null until the first weekday row is built. From then on it colors the background of
        /// every day box this factory creates.
        /// </summary>
        private SelectedItemBackColorConverter _selectedBackColorConverter;

        /// <summary>
        /// Also null until the first weekday row. It then colors the day letters from the same
        /// flags that drive the box backgrounds.
        /// </summary>
        private SelectedItemTextColorConverter _selectedTextColorConverter;

        /// <summary>
        /// Turns a null or empty bound value into an opacity. Every image layer in the image branch
        /// binds its opacity through this one object, keyed to the same property that feeds its
        /// source.
        /// </summary>
        private readonly NullOrEmptyToOpacityConverter _nullOrEmptyToOpacityConverter =
            new NullOrEmptyToOpacityConverter();

        /// <summary>
        /// Keeps the converter's default setting, unlike the field below. Value labels, pictures
        /// and the rotate frame bind their visibility through it.
        /// </summary>
        private readonly NullOrEmptyToIsVisibleConverter _nullOrEmptyToHiddenConverter =
            new NullOrEmptyToIsVisibleConverter();

        /// <summary>
        /// The same converter type with HideWhenNullOrEmpty switched off. The dash placeholders in
        /// the date/time and text box rows bind through this one, so they react the other way to
        /// the value labels that use the field above.
        /// </summary>
        private readonly NullOrEmptyToIsVisibleConverter _nullOrEmptyToVisibleConverter =
            new NullOrEmptyToIsVisibleConverter() { HideWhenNullOrEmpty = false };


        /// <summary>
        /// Does nothing. Every field is either set inline or created on first use inside
        /// CreateElement.
        /// </summary>
        public UiElementFactory()
        {

        }

        /// <summary>
        /// Builds the row view for one parameter element, picking the layout by its runtime type;
        /// subclasses must be tested before their base types, as with color list before list.
        /// </summary>
        internal View CreateElement(UiElement uie, Style customStyle = null)
        {
          // Image elements skip CreateCell and return their own stack. They get no separator,
          // indent, arrow or Visible binding from the shared cell code.
          if (uie is UiElementImage)
          {
            var image = uie as UiElementImage;

            // Each layer is added without layout bounds, so it sits at the layout's origin at its
            // own requested size. The layers stack in the order they are added, which sets the
            // drawing order of overlays, texts and the main picture.
            var absoluteLayout = new AbsoluteLayout
            {
              HorizontalOptions = LayoutOptions.CenterAndExpand,
              BindingContext = uie,
              Padding = 0
            };

            // When OverlaySource is set, the overlays replace the single Source image. A non-null
            // but empty array runs the loop zero times and adds no layer at all.
            if (image.OverlaySource != null)
            {
              for (int i = 0; i < image.OverlaySource.Length; i++)
              {
                Image overlayImage = new Image()
                {
                  BindingContext = uie,
                  HorizontalOptions = LayoutOptions.CenterAndExpand,
                  Aspect = Aspect.AspectFit,
                };
                // Each overlay image binds the whole OverlaySource with its index as converter
                // parameter, so the converter picks the layer at that index.
                overlayImage.SetBinding(Image.SourceProperty, new Binding("OverlaySource", BindingMode.OneWay, _pageImageConverter, i));
                // Width and height come from the element, so every layer requests the same
                // ImageWidth by ImageHeight box and they line up over one another.
                overlayImage.SetBinding(VisualElement.WidthRequestProperty, "ImageWidth");
                overlayImage.SetBinding(VisualElement.HeightRequestProperty, "ImageHeight");
                // Opacity binds the whole OverlaySource array rather than one entry, so all
                // overlay layers share a single opacity result.
                overlayImage.SetBinding(VisualElement.OpacityProperty, "OverlaySource", converter: _nullOrEmptyToOpacityConverter);
                AbsoluteLayout.SetLayoutFlags(overlayImage, AbsoluteLayoutFlags.None);
                absoluteLayout.Children.Add(overlayImage);
              }
            }
            else
            {
              Image normalImage = new Image()
              {
                BindingContext = uie,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit,
              };
              // Without overlays, a single base image binds Source through the shared converter
              // with no index parameter.
              normalImage.SetBinding(Image.SourceProperty, "Source", BindingMode.OneWay, _pageImageConverter);
              normalImage.SetBinding(VisualElement.WidthRequestProperty, "ImageWidth", BindingMode.OneWay);
              normalImage.SetBinding(VisualElement.HeightRequestProperty, "ImageHeight", BindingMode.OneWay);
              // This layer's opacity follows Source, so it uses the same property that supplies
              // its picture.
              normalImage.SetBinding(VisualElement.OpacityProperty, "Source", converter: _nullOrEmptyToOpacityConverter);
              AbsoluteLayout.SetLayoutFlags(normalImage, AbsoluteLayoutFlags.None);
              absoluteLayout.Children.Add(normalImage);
            }

            // Texts are drawn in the picture at half opacity, each placed through its bound
            // padding and hidden through its Visible flag.
            foreach (UiElementImage.TextInPicture item in image.Texts)
            {
              // The label's binding context is the text item, not the image element, so Text and
              // FontSize are read from that item and the measured Width is written back to it.
              Label labelInPicture = new Label()
              {
                BindingContext = item,
                TextColor = ZalvarenColors.DefaultForegroundColor,
                HorizontalOptions = LayoutOptions.StartAndExpand
              };

              labelInPicture.SetBinding(Label.TextProperty, "Text");
              labelInPicture.SetBinding(Label.FontSizeProperty, "FontSize");
              // OneWayToSource reports the measured label width back to the item so the model can
              // position the text.
              labelInPicture.SetBinding(VisualElement.WidthProperty, "Width", BindingMode.OneWayToSource);

              // The wrapper takes the same text item as context, so Padding and Visible come from
              // that item. The label is its only content.
              ContentView wrapper = new ContentView
              {
                BindingContext = item,
                Opacity = 0.5,
              };

              wrapper.SetBinding(Layout.PaddingProperty, "Padding");
              wrapper.SetBinding(VisualElement.IsVisibleProperty, "Visible");
              wrapper.Content = labelInPicture;

              // With no layout bounds the wrapper sits at the origin of the absolute layout, so
              // only the bound padding moves the text within the picture.
              AbsoluteLayout.SetLayoutFlags(wrapper, AbsoluteLayoutFlags.None);
              absoluteLayout.Children.Add(wrapper);
            }


            // The main picture is added after overlays and texts, so in the absolute layout it is
            // drawn on top of them.
            var pic = new Image()
            {
              BindingContext = uie,
              HorizontalOptions = LayoutOptions.CenterAndExpand,
              Aspect = Aspect.AspectFit,
            };
            // The main picture reads ImageBytes, a third source separate from Source and
            // OverlaySource. Its opacity follows the same property through the shared opacity
            // converter.
            pic.SetBinding(Image.SourceProperty, "ImageBytes", converter: _pageImageConverter);
            pic.SetBinding(VisualElement.WidthRequestProperty, "ImageWidth");
            pic.SetBinding(VisualElement.HeightRequestProperty, "ImageHeight");
            pic.SetBinding(VisualElement.OpacityProperty, "ImageBytes", converter: _nullOrEmptyToOpacityConverter);

            AbsoluteLayout.SetLayoutFlags(pic, AbsoluteLayoutFlags.None);

            absoluteLayout.Children.Add(pic);

            // The frame spans the row width under the picture and has the page background color.
            // It holds no child view.
            var statusFrame = new ContentView
            {
              HorizontalOptions = LayoutOptions.FillAndExpand,
              BindingContext = uie,
              BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor
            };
            // Reports the rendered frame width back to the element; the frame shows no content of
            // its own.
            statusFrame.SetBinding(VisualElement.WidthProperty, "FrameWidth", BindingMode.OneWayToSource);

            // The outer stack has zero padding and spacing, so the picture block and the frame sit
            // flush. It carries the element as binding context like its children.
            return new StackLayout
            {
              Children =
                        {
                            absoluteLayout,
                            statusFrame
                        },
              HorizontalOptions = LayoutOptions.FillAndExpand,
              BindingContext = uie,
              Padding = 0,
              Spacing = 0,
              BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor
            };
          }
          else if (uie is UiElementInfo)
                {

                    // Visible is bound here on the inner stack in addition to the Visible binding
                    // CreateCell puts on the whole cell.
                    var st = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };
                    st.SetBinding(VisualElement.IsVisibleProperty, "Visible");

                    // The caption aligns to the bottom of the row and takes its color from the
                    // element's TextColor instead of the default foreground.
                    var label = new Label
                    {
                        BindingContext = uie,
                        VerticalOptions = LayoutOptions.End,
                        FontSize = ParameterValueFontSize
                    };
                    label.SetBinding(Label.TextProperty, "Label");
                    label.SetBinding(Label.TextColorProperty, "TextColor");

                    // The glyph label is a square of the value font size with a 3-unit gap to its
                    // right. It sets no binding context and so inherits the element from the stack
                    // it joins.
                    var statusLabel = new Label
                    {
                        FontSize = ParameterValueFontSize,
                        WidthRequest = ParameterValueFontSize,
                        HeightRequest = ParameterValueFontSize,
                        Margin = new Thickness(0, 0, 3, 0),
                        Style = ZalvarenImageStyles.GlyphStyle,
                    };

                    statusLabel.SetBinding(Label.TextProperty, "Icon");
                    // IconColor arrives as a string and goes through a color converter. A new
                    // converter object is created for each info row.
                    statusLabel.SetBinding(Label.TextColorProperty, "IconColor", converter: new StringToColorConverter());
                    // When Icon is null or empty the glyph is hidden and takes no room, so the
                    // caption starts at the left edge.
                    statusLabel.SetBinding(VisualElement.IsVisibleProperty, "Icon", converter: _nullOrEmptyToHiddenConverter);

                    st.Children.Add(statusLabel);
                    st.Children.Add(label);

                    // Info rows get no arrow or tap handling. Their padding is 16 above and 0
                    // below, the reverse of the note rows.
                    return CreateCell(uie, st, false, topPadding: 16, bottomPadding: 0);

                }
                else if (uie is UiElementNote)
                {

                    // Note rows show only the element's Label in the note style, aligned to the
                    // top.
                    var label = new Label
                    {
                        BindingContext = uie,
                        VerticalOptions = LayoutOptions.Start,
                        Style = ZalvarenLabelStyles.NoteStyle
                    };
                    label.SetBinding(Label.TextProperty, "Label");
                    // The padding is 0 above and 16 below, so the note sits close to whatever
                    // comes before it.
                    return CreateCell(uie, label, false, topPadding: 0, bottomPadding: 16);

                }
                else if (uie is UiElementTextBoxAndSlider)
                {
                    // In the slider row, a tap on the text part runs TapCommand. The slider
                    // underneath is a separate control that binds CurrentSliderValue directly.
                    var textbox = uie as UiElementTextBoxAndSlider;
                    var stack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = textbox };
                    var label = CreateLabel(textbox);
                    stack.Children.Add(label);

                    // The current value uses the disabled foreground color and has no dash
                    // placeholder. An empty CurrentValueWithUnit simply leaves this label blank.
                    Label currentValue = new TruncLabel
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        BindingContext = textbox,
                        TextColor = ZalvarenColors.DisabledForegroundColor,
                        FontSize = ParameterValueFontSize,
                    };
                    currentValue.SetBinding(Label.TextProperty, "CurrentValueWithUnit", BindingMode.OneWay);
                    stack.Children.Add(currentValue);

                    var tapGestureRecognizer = new TapGestureRecognizer();
                    // This same recognizer object is later handed to CreateCell, which also
                    // attaches it to the row stack and the arrow, so each of them runs the
                    // element's TapCommand.
                    tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "TapCommand");
                    stack.GestureRecognizers.Add(tapGestureRecognizer);

                    // Maximum is set before Minimum with the widest range so the bound limits can
                    // arrive in any order without the slider rejecting Minimum above Maximum.
                    var sliderview = new Slider()
                    {
                        BindingContext = textbox,
                        Margin = new Thickness(0, 20, 0, 0),
                        Maximum = double.MaxValue,
                        Minimum = double.MinValue,
                        MinimumTrackColor = ZalvarenColors.Blue,
                        MaximumTrackColor = ZalvarenColors.LightGrayColor,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    // The limits come from MinValue and MaxValue, replacing the wide defaults set
                    // in the initializer once the bindings resolve.
                    sliderview.SetBinding(Slider.MinimumProperty, "MinValue");
                    sliderview.SetBinding(Slider.MaximumProperty, "MaxValue");
                    // Slider.ValueProperty binds two-way by default, so moving the slider writes
                    // CurrentSliderValue back to the element.
                    sliderview.SetBinding(Slider.ValueProperty, "CurrentSliderValue");
                    // ShowSlider hides the slider, and further down the min/max line as well,
                    // leaving only the caption and the current value.
                    sliderview.SetBinding(VisualElement.IsVisibleProperty, "ShowSlider");
            stack.Children.Add(sliderview);

                    // Both range labels use the small font in grey and align to the top, so they
                    // sit right under the slider ends.
                    var minValueLabel = new Label
                    {
                        FontSize = AppConstants.SmallTextFontSize,
                        TextColor = ZalvarenColors.TextGreyColor,
                        VerticalTextAlignment = TextAlignment.Start,
                    };
                    minValueLabel.SetBinding(Label.TextProperty, "MinValueText");

                    var maxValueLabel = new Label
                    {
                        FontSize = AppConstants.SmallTextFontSize,
                        TextColor = ZalvarenColors.TextGreyColor,
                        VerticalTextAlignment = TextAlignment.Start,
                    };
                    maxValueLabel.SetBinding(Label.TextProperty, "MaxValueText");

                    // The horizontal line holds the min label on the left and the max label on the
                    // right.
                    var stackMinMax = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                    };
                    stackMinMax.Children.Add(minValueLabel);
                    // A blank label that expands in the middle pushes the max label to the right
                    // edge.
                    stackMinMax.Children.Add(new Label() { Text = " ", HorizontalOptions = LayoutOptions.CenterAndExpand });
                    stackMinMax.Children.Add(maxValueLabel);
                    // This line is bound to the same ShowSlider flag as the slider, so the two
                    // always appear and disappear together.
                    stackMinMax.SetBinding(VisualElement.IsVisibleProperty, "ShowSlider");

                    stack.Children.Add(stackMinMax);

                    // The arrow is pinned to the top instead of centered because this cell is
                    // taller with the slider below.
                    return CreateCell(textbox, stack, true, tapGestureRecognizer, topPadding: 4, bottomPadding: 4, centerArrow: false);
                }
                else if (uie is UiElementDateTimePicker)
                {
                    // Date/time rows show a caption and then either the formatted DisplayValue or
                    // a dash. A tap goes to TapCommand.
                    var dtp = uie as UiElementDateTimePicker;

                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "TapCommand");

                    var stack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };
                    var label = CreateLabel(uie);
                    stack.Children.Add(label);

                    var rightLabel = new TruncLabel()
                    {
                        BindingContext = uie,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        TextColor = ZalvarenColors.DisabledForegroundColor,
                        FontSize = ParameterValueFontSize
                    };

                    // The value is bound one way only. Changing the date goes through TapCommand,
                    // not through this label.
                    rightLabel.SetBinding(Label.TextProperty, "DisplayValue", BindingMode.OneWay);
                    // The value label hides while DisplayValue is null or empty, which gives its
                    // place to the dash below.
                    rightLabel.SetBinding(VisualElement.IsVisibleProperty, "DisplayValue", converter: _nullOrEmptyToHiddenConverter);

                    // The dash shows in place of the value while it is null or empty; the two
                    // labels have opposite visibility converters so exactly one shows.
                    Label fallback = new Label
                    {
                        BindingContext = uie,
                        HorizontalOptions = rightLabel.HorizontalOptions,
                        TextColor = rightLabel.TextColor,
                        FontSize = rightLabel.FontSize,
                        Text = "-"
                    };
                    fallback.SetBinding(VisualElement.IsVisibleProperty, "DisplayValue", converter: _nullOrEmptyToVisibleConverter);

                    stack.Children.Add(rightLabel);
                    stack.Children.Add(fallback);

                    stack.GestureRecognizers.Add(tapGestureRecognizer);

                    // Date/time rows keep CreateCell's default padding of 4 above and below and a
                    // centered arrow.
                    return CreateCell(uie, stack, true, tapGestureRecognizer: tapGestureRecognizer);

                }
                else if (uie is UiElementTextBox)
                {
                    // Text box rows follow the same caption, value and dash pattern as date/time
                    // rows, bound to CurrentValueWithUnit. Color text boxes also get a color box.
                    var textbox = uie as UiElementTextBox;
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "TapCommand");

                    var stack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };
                    var label = CreateLabel(uie);
                    stack.Children.Add(label);

                    Label currentValue = new TruncLabel
                    {
                        BindingContext = uie,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        TextColor = ZalvarenColors.DisabledForegroundColor,
                        FontSize = ParameterValueFontSize
                    };
                    // Unlike the slider row, this value label uses the hiding converter, so an
                    // empty value is replaced by the dash placeholder.
                    currentValue.SetBinding(Label.TextProperty, "CurrentValueWithUnit", BindingMode.OneWay);
                    currentValue.SetBinding(VisualElement.IsVisibleProperty, "CurrentValueWithUnit", converter: _nullOrEmptyToHiddenConverter);

                    // The dash stands in when no value with unit is present; visibility is the
                    // inverse of the value label.
                    var fallback = new Label
                    {
                        BindingContext = uie,
                        HorizontalOptions = currentValue.HorizontalOptions,
                        TextColor = currentValue.TextColor,
                        FontSize = currentValue.FontSize,
                        Text = "-"
                    };
                    fallback.SetBinding(VisualElement.IsVisibleProperty, "CurrentValueWithUnit", converter: _nullOrEmptyToVisibleConverter);

                    stack.Children.Add(currentValue);
                    stack.Children.Add(fallback);

                    stack.GestureRecognizers.Add(tapGestureRecognizer);

                    // Color text boxes show the chosen color in a box next to the text; the box
                    // hides when the converter reports no color.
                    if (uie is UiElementColor)
                    {
                        // The text stack and the color box share a horizontal stack, which becomes
                        // the cell content in place of the plain stack. The tap reaches the whole
                        // row through CreateCell.
                        var colorBtn = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };
                        var colorBox = new Frame { BindingContext = uie, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, Style = ZalvarenImageStyles.ColorBoxStyle };
                        // A new ColorToVisibilityConverter is created for each color row. The box
                        // binds to SelectedColor both for its visibility and its fill.
                        colorBox.SetBinding(VisualElement.IsVisibleProperty, "SelectedColor", BindingMode.OneWay, new ColorToVisibilityConverter());
                        // SelectedColor is used as the background with no converter, so the
                        // property value itself serves as the color.
                        colorBox.SetBinding(VisualElement.BackgroundColorProperty, "SelectedColor", BindingMode.OneWay);
                        colorBtn.Children.Add(stack);
                        colorBtn.Children.Add(colorBox);
                        return CreateCell(uie, colorBtn, true, tapGestureRecognizer: tapGestureRecognizer);
                    }
                    else
                    {
                        return CreateCell(uie, stack, true, tapGestureRecognizer: tapGestureRecognizer);
                    }
                }
                else if (uie is UiElementCheck)
                {
                    // Check rows put the caption on the left and the switch on the right, which
                    // EndAndExpand pushes to the far edge.
                    var stack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };
                    var label = new TruncLabel { BindingContext = uie, VerticalOptions = LayoutOptions.Center };

                    // customStyle is used only in this branch. Every other element kind ignores
                    // the argument, and when a style is given it replaces the default color and
                    // font size entirely.
                    if (customStyle == null)
                    {
                        label.TextColor = ZalvarenColors.DefaultForegroundColor;
                        label.FontSize = ParameterNameFontSize;
                    }
                    else
                        label.Style = customStyle;

                    label.SetBinding(Label.TextProperty, "Label");
                    var switchView = new Switch { BindingContext = uie, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center };
                    // The two-way binding writes the switch position back to IsChecked. Enabled
                    // only controls whether the switch can be used.
                    switchView.SetBinding(Switch.IsToggledProperty, "IsChecked", BindingMode.TwoWay);
                    switchView.SetBinding(VisualElement.IsEnabledProperty, "Enabled");

                    stack.Children.Add(label);
                    stack.Children.Add(switchView);

                    // No arrow and no tap recognizer are passed, so toggling the switch is the
                    // only interaction in the row.
                    return CreateCell(uie, stack, false);

                }
                else if (uie is UiElementList)
                {
                    // List rows show the label of the selected item under the caption. There is no
                    // dash placeholder and no visibility binding on that value.
                    var list = uie as UiElementList;

                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "TapCommand");

                    var stack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };
                    var label = CreateLabel(uie);
                    stack.Children.Add(label);

                    var currentValue = new TruncLabel
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        BindingContext = uie,
                        TextColor = ZalvarenColors.DisabledForegroundColor,
                        FontSize = ParameterValueFontSize
                    };
                    currentValue.SetBinding(Label.TextProperty, "SelectedItemLabel", BindingMode.OneWay);
                    stack.Children.Add(currentValue);

                    stack.GestureRecognizers.Add(tapGestureRecognizer);

                    // The color list variant is chosen inside this branch, once the list type test
                    // has already matched. Only then is the color box added.
                    if (list is UiElementColorList)
                    {
                        var colorBtn = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };
                        var colorBox = new Frame { BindingContext = uie, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, Style = ZalvarenImageStyles.ColorBoxStyle };
                        colorBox.SetBinding(VisualElement.IsVisibleProperty, "SelectedColor", BindingMode.OneWay, new ColorToVisibilityConverter());
                        colorBox.SetBinding(VisualElement.BackgroundColorProperty, "SelectedColor", BindingMode.OneWay);
                        colorBtn.Children.Add(stack);
                        colorBtn.Children.Add(colorBox);
                        // The color list row is built the same way as the color text box row: a
                        // horizontal stack holding the text stack and a box bound to
                        // SelectedColor.
                        return CreateCell(uie, colorBtn, true, tapGestureRecognizer: tapGestureRecognizer);
                    }
                    else
                    {
                        return CreateCell(uie, stack, true, tapGestureRecognizer: tapGestureRecognizer);
                    }
                }
                else if (uie is UIElementComplexButton)
                {
                    // TapCommand is read once and assigned at build time, not bound. A later
                    // change of that property does not reach this row.
                    UIElementComplexButton button = uie as UIElementComplexButton;
                    var tapGestureRecognizer = new TapGestureRecognizer { Command = button.TapCommand };

                    var st = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };
                    st.GestureRecognizers.Add(tapGestureRecognizer);

                    // Only this style gets the name, spacer and info layout; other complex buttons
                    // produce an empty tappable row with an arrow.
                    if (button.Style == "PM2MstStyle")
                    {
                        Label mst = CreateLabel(uie);
                        mst.TextColor = ZalvarenColors.DefaultForegroundColor;
                        st.Children.Add(mst);
                        // As in the slider's range line, an expanding blank label separates the
                        // name on the left from the info text on the right.
                        st.Children.Add(new Label() { Text = " ", HorizontalOptions = LayoutOptions.CenterAndExpand });

                        // The info text aligns to the end, uses the disabled color at the
                        // parameter name font size, and binds Info one way.
                        var infoLabel = new Label() { HorizontalOptions = LayoutOptions.End, HorizontalTextAlignment = TextAlignment.End, BindingContext = uie, TextColor = ZalvarenColors.DisabledForegroundColor, FontSize = AppConstants.ParameterNameFontSize };
                        infoLabel.SetBinding(Label.TextProperty, "Info", BindingMode.OneWay);
                        st.Children.Add(infoLabel);
                    }
                    // The recognizer is passed as the fourth argument, so the row and its arrow
                    // share it. Padding and arrow position keep their defaults.
                    return CreateCell(uie, st, true, tapGestureRecognizer);
                }
                else if (uie is UIElementButton)
                {
                    // Plain buttons bind their command straight to the Button. No tap recognizer
                    // or arrow is involved, and Enabled turns the button off.
                    var button = new Button { BindingContext = uie, HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = ParameterNameFontSize };
                    button.SetBinding(Button.TextProperty, "Label");
                    button.SetBinding(Button.CommandProperty, "TapCommand");
                    button.SetBinding(VisualElement.IsEnabledProperty, "Enabled");
                    return CreateCell(uie, button, false, topPadding: 4, bottomPadding: 4);

                }
                else if (uie is UiElementDynamicValue)
                {
                    // Dynamic value rows are read-only: a caption and a plain label with
                    // CurrentValueWithUnit, with no tap handling and no arrow.
                    UiElementDynamicValue element = uie as UiElementDynamicValue;

                    var stack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };
                    var label = CreateLabel(uie);
                    label.TextColor = ZalvarenColors.DefaultForegroundColor;
                    stack.Children.Add(label);

                    var currentValue = new Label
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        BindingContext = uie,
                        TextColor = ZalvarenColors.DisabledForegroundColor,
                        FontSize = ParameterValueFontSize
                    };
                    currentValue.SetBinding(Label.TextProperty, "CurrentValueWithUnit", BindingMode.OneWay);
                    stack.Children.Add(currentValue);

                    return CreateCell(uie, stack, false, topPadding: 4, bottomPadding: 4);

                }
                else if (uie is UiElementWeekdays)
                {
                    // Converters are created on first use and then shared by every weekday row
                    // built by this factory.
                    if (_selectedBackColorConverter == null)
                    {
                        _selectedBackColorConverter = new SelectedItemBackColorConverter();
                    }
                    if (_selectedTextColorConverter == null)
                    {
                        _selectedTextColorConverter = new SelectedItemTextColorConverter();
                    }

                    // The weekday element must supply TapCommands and Labels indexed the same way
                    // as the flag names in the array below.
                    UiElementWeekdays element = uie as UiElementWeekdays;

                    // Order must match Labels and TapCommands: index 0 is Monday through index 6
                    // Sunday.
                    string[] bindings = new string[] { "IsMon", "IsTue", "IsWed", "IsThu", "IsFri", "IsSat", "IsSun" };

                    // The title uses the default foreground and the parameter name font size,
                    // bound to Label.
                    var lblTitle = new TruncLabel() {  BindingContext = uie, TextColor = ZalvarenColors.DefaultForegroundColor, FontSize = ParameterNameFontSize };
                    lblTitle.SetBinding(Label.TextProperty, "Label");

                    // Each day gets a 40-unit slot, so the selector is 280 wide; boxes are 36
                    // square, leaving a 4-unit gap.
                    int cellWidth = 40;
                    // The selector asks for exactly seven slots in width and one slot plus one
                    // unit in height, 41 units.
                    var weekDaySelector = new AbsoluteLayout()
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        WidthRequest = cellWidth * 7,
                        HeightRequest = cellWidth + 1,
                    };

                    for (int i = 0; i < 7; i++)
                    {
                        // Each day gets its own recognizer. That recognizer is attached to both
                        // the day's box and its label, so a tap on the square or on the letter
                        // runs the same day command.
                        var tapGestureRecognizer = new TapGestureRecognizer();
                        // The element must supply at least seven tap commands and seven labels, or
                        // indexing fails.
                        tapGestureRecognizer.Command = element.TapCommands[i];

                        // x steps in 40-unit slots: index 0 sits at 0, index 1 at 40, and index 6
                        // at 240. The last 36-unit box therefore ends at 276, inside the 280-unit
                        // selector.
                        var x = i * cellWidth;

                        var box = new BoxView() { BindingContext = element };
                        // The box background and, below, the label's text color bind the same day
                        // flag through the two shared converters, so a change of that flag
                        // recolors both.
                        box.SetBinding(VisualElement.BackgroundColorProperty, bindings[i], BindingMode.OneWay, _selectedBackColorConverter);
                        weekDaySelector.Children.Add(box);
                        AbsoluteLayout.SetLayoutFlags(box, AbsoluteLayoutFlags.None);
                        // The box and the label get identical bounds, so the centered letter is
                        // drawn over its box.
                        AbsoluteLayout.SetLayoutBounds(box, new Rectangle(x, 0, cellWidth - 4, cellWidth - 4));
                        box.GestureRecognizers.Add(tapGestureRecognizer);

                        Label lab = new Label() { BindingContext = element };
                        // The day text is set once from Labels rather than bound, so later changes
                        // to Labels do not reach the row.
                        lab.Text = element.Labels[i];
                        lab.HorizontalTextAlignment = TextAlignment.Center;
                        lab.VerticalTextAlignment = TextAlignment.Center;
                        lab.SetBinding(Label.TextColorProperty, bindings[i], BindingMode.OneWay, _selectedTextColorConverter);
                        weekDaySelector.Children.Add(lab);
                        AbsoluteLayout.SetLayoutFlags(lab, AbsoluteLayoutFlags.None);
                        AbsoluteLayout.SetLayoutBounds(lab, new Rectangle(x, 0, cellWidth - 4, cellWidth - 4));
                        lab.GestureRecognizers.Add(tapGestureRecognizer);
                    }

                    // The title and selector are stacked and wrapped without an arrow. Taps reach
                    // only the day boxes and labels.
                    var content = new StackLayout();
                    content.Children.Add(lblTitle);
                    content.Children.Add(weekDaySelector);
                    content.BindingContext = element;
                    return CreateCell(uie, content, false);

                }
                else if (uie is UIElementMenuItem)
                {
                    // Menu items show a caption and an optional subtext. Color menu items add up
                    // to five color boxes, and CreateCell may add a status icon on the left.
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "TapCommand");

                    var stack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };
                    var label = CreateLabel(uie);
                    stack.Children.Add(label);

                    var subLabel = new TruncLabel
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        BindingContext = uie,
                        TextColor = ZalvarenColors.DisabledForegroundColor,
                        FontSize = ParameterValueFontSize
                    };
                    subLabel.SetBinding(Label.TextProperty, "SubText", BindingMode.OneWay);
                    // Visibility of the subtext follows SubTextVisible, a separate flag from the
                    // SubText value itself.
                    subLabel.SetBinding(VisualElement.IsVisibleProperty, "SubTextVisible", BindingMode.OneWay);
                    stack.Children.Add(subLabel);

                    if (uie is UIElementColorMenuItem)
                    {
                        var colorMenuStack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };
                        colorMenuStack.Children.Add(stack);
                        // Up to five color boxes are shown; each hides when its index is outside
                        // the selected colors.
                        for (int i = 0; i < 5; i++)
                        {
                            var colorBox = new Frame { BindingContext = uie, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(3, 0, 0, 0), Style = ZalvarenImageStyles.ColorBoxStyle };
                            // Each box binds the whole SelectedColors value and passes its own
                            // index i, from 0 to 4, as converter parameter. Both converters are
                            // new objects for every box.
                            colorBox.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(UIElementColorMenuItem.SelectedColors), BindingMode.OneWay, new IndexInRangeToVisibilityConverter(), i));
                            colorBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding(nameof(UIElementColorMenuItem.SelectedColors), BindingMode.OneWay, new IndexToColorConverter(), i));

                            colorMenuStack.Children.Add(colorBox);
                        }

                        // Both menu item forms pass the recognizer to CreateCell, which also
                        // attaches it to the status icon when ShowStatusIcon is set.
                        return CreateCell(uie, colorMenuStack, true, tapGestureRecognizer);
                    }
                    else
                    {
                        return CreateCell(uie, stack, true, tapGestureRecognizer);
                    }
                }
                else if (uie is UIElementMultiLineText multilineTextElement)
                {
                    // Multiline text rows show a caption and then one line per entry of
                    // TranslatedText, built through a bindable layout.
                    var stack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = uie };

                    var label = CreateLabel(multilineTextElement);
                    label.TextColor = ZalvarenColors.DefaultForegroundColor;
                    stack.Children.Add(label);

                    var stackMultilineText = new StackLayout();
                    
                    // The items source is the collection object itself, not a binding. Replacing
                    // the TranslatedText property afterwards does not reach this layout; only
                    // changes the collection reports through collection change events do.
                    BindableLayout.SetItemsSource(stackMultilineText, multilineTextElement.TranslatedText);
                    BindableLayout.SetItemTemplate(stackMultilineText, new DataTemplate(() =>
                    {
                        var stackItem = new StackLayout() { Orientation = StackOrientation.Horizontal };

                        // Bullets appear only for two or more lines; the check reads the count
                        // when each item is built.
                        if (multilineTextElement.TranslatedText.Count > 1)
                        {
                            Label bullet = new Label()
                            {
                                Text = JalvaVioIcon.Bullet,
                                TextColor = ZalvarenColors.DisabledForegroundColor,
                                FontSize = ParameterValueFontSize,
                                VerticalOptions = LayoutOptions.Start,
                                WidthRequest = ParameterValueFontSize,
                                HeightRequest = ParameterValueFontSize,
                                Margin = new Thickness(0, 3, 0, 0),
                                Style = ZalvarenImageStyles.GlyphStyle
                            };
                            stackItem.Children.Add(bullet);
                        }

                        Label item = new Label() { TextColor = ZalvarenColors.DisabledForegroundColor, FontSize = ParameterValueFontSize };
                        // The "." path binds each line's text to the item itself, the string entry
                        // from TranslatedText.
                        item.SetBinding(Label.TextProperty, ".");
                        stackItem.Children.Add(item);
                        return stackItem;
                    }));
                    stack.Children.Add(stackMultilineText);

                    return CreateCell(multilineTextElement, stack, false);
                }
                else if (uie is UIElementDetailExpander)
                {
                    // Detail expanders show a header row with a caption and an expand glyph, the
                    // value beneath it, and a list of detail elements that is shown while
                    // IsExpanded is true.
                    var expander = uie as UIElementDetailExpander;

                    var detailExpanderStack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = expander };

                    var labelAndExpanderStack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = expander };

                    var label = CreateLabel(expander);
                    label.TextColor = ZalvarenColors.DefaultForegroundColor;
                    label.HorizontalOptions = LayoutOptions.StartAndExpand;

                    labelAndExpanderStack.Children.Add(label);

                    var expanderLabel = new DisclosureIndicatorLabel
                    {
                        HorizontalOptions = LayoutOptions.End
                    };

                    // The glyph follows IsExpanded through its converter and shows only when
                    // HasDetails is true. Both bindings use the expander inherited from the header
                    // stack.
                    expanderLabel.SetBinding(Label.TextProperty, nameof(UIElementDetailExpander.IsExpanded), converter: new BoolToExpanderArrowConverter());
                    expanderLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(UIElementDetailExpander.HasDetails));

                    labelAndExpanderStack.Children.Add(expanderLabel);
                    detailExpanderStack.Children.Add(labelAndExpanderStack);


                    var currentValue = new TruncLabel
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        BindingContext = expander,
                        TextColor = ZalvarenColors.DisabledForegroundColor,
                        FontSize = ParameterValueFontSize
                    };
                    currentValue.SetBinding(Label.TextProperty, "Value", BindingMode.OneWay);
                    detailExpanderStack.Children.Add(currentValue);

                    var detailStack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical };
                    // The detail list sets no binding context, so it inherits the expander from
                    // the outer stack and shows or hides with IsExpanded.
                    detailStack.SetBinding(VisualElement.IsVisibleProperty, nameof(UIElementDetailExpander.IsExpanded));
                    
                    // the binding context gets set at runtime, but not INotifyPropertyChanged
                    BindableLayout.SetItemsSource(detailStack, expander.DetailElements);

                    BindableLayout.SetItemTemplate(detailStack, new DataTemplate(() =>
                    {
                        // Each detail item is indented 25 units on the left, so details appear
                        // nested under the header caption.
                        var stackItem = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(25, 4, 5, 0) };


                        Label item = new Label
                        {
                            VerticalOptions = LayoutOptions.Start,
                            TextColor = ZalvarenColors.DefaultForegroundColor,
                            FontSize = ParameterNameFontSize
                        };
                        // Each item's caption binds Label on the detail element that the bindable
                        // layout gives it as context.
                        item.SetBinding(Label.TextProperty, "Label");

                        stackItem.Children.Add(item);

                        var col = new StackLayout();

                        // apply binding context on-demand
                        col.BindingContextChanged += (s, _) =>
                        {
                            // Only detail elements that are UIElementMultiLineText fill the
                            // column. Any other kind leaves it empty, so only its caption shows.
                            var stack = s as StackLayout;
                            var currentElement = stack.BindingContext as UIElementMultiLineText;
                            if (currentElement != null)
                            {
                                // Setting the source and template again on every context change
                                // rebuilds the column for the new element. The template closes
                                // over currentElement, so the bullet check uses that element's
                                // line count.
                                BindableLayout.SetItemsSource(stack, currentElement.TranslatedText);
                                BindableLayout.SetItemTemplate(stack,new DataTemplate(() =>
                               {
                                   var stackItem = new StackLayout { Orientation = StackOrientation.Horizontal };

                                   // A bullet is drawn only when the element has more than one
                                   // line, so a single line shows as plain text.
                                   if (currentElement.TranslatedText.Count > 1)
                                   {
                                       Label bullet = new Label()
                                       {
                                           Text = JalvaVioIcon.Bullet,
                                           TextColor = ZalvarenColors.DisabledForegroundColor,
                                           FontSize = ParameterValueFontSize,
                                           VerticalOptions = LayoutOptions.Start,
                                           WidthRequest = ParameterValueFontSize,
                                           HeightRequest = ParameterValueFontSize,
                                           Margin = new Thickness(0, 3, 0, 0),
                                           Style = ZalvarenImageStyles.GlyphStyle
                                       };
                                       stackItem.Children.Add(bullet);
                                   }

                                   Label item = new Label() { TextColor = ZalvarenColors.DisabledForegroundColor, FontSize = ParameterValueFontSize };
                                   item.SetBinding(Label.TextProperty, ".");
                                   stackItem.Children.Add(item);
                                   return stackItem;
                               }));
                            }
                        };
                        // Binding the context to "." passes each detail element to the column,
                        // which triggers the handler above.
                        col.SetBinding(BindableObject.BindingContextProperty, ".");

                        // The column goes under the caption inside the indented item, so multiline
                        // details appear as bulleted lines under their name.
                        stackItem.Children.Add(col);

                        return stackItem;
                    }));

                    // The header and value block sits above the detail list inside one vertical
                    // stack with the expander as context.
                    var detailValueStack = new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BindingContext = expander
                    };
                    detailValueStack.Children.Add(detailExpanderStack);
                    detailValueStack.Children.Add(detailStack);

                    // Only the header and value block receives the tap. TapCommand is assigned
                    // once at build time, and taps inside the open detail list do not reach it.
                    var tapGestureRecognizer = new TapGestureRecognizer { Command = expander.TapCommand };
                    detailExpanderStack.GestureRecognizers.Add(tapGestureRecognizer);

                    // withArrow is false because the header's own expand glyph is the only arrow
                    // in this row.
                    return CreateCell(expander, detailValueStack, false);

                }
                else if (uie is UiElementMultilineTextBox)
                {
                    // Multiline text boxes show the caption as a small disabled-color hint with
                    // margins of 5 above and 10 below, followed by an editable comment field.
                    UiElementMultilineTextBox element = uie as UiElementMultilineTextBox;

                    var stack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = element };
                    var label = CreateLabel(element);
                    label.TextColor = ZalvarenColors.DisabledForegroundColor;
                    label.FontSize = ParameterValueFontSize;
                    label.Margin = new Thickness(0, 5, 0, 10);
                    stack.Children.Add(label);

                    // The field starts 64 units high and can grow to 150 unless the element fixes
                    // a line count below. KeepInitialWidth is set for the field as well.
                    ZalvarenCommentField editField = new ZalvarenCommentField
                    {
                        BindingContext = element,
                        InitialHeight = 64,
                        MaxHeight = 150,
                        HorizontalOptions = LayoutOptions.Fill,
                        KeepInitialWidth = true
                    };

                    // A positive line count fixes both start and maximum height at 32 units per
                    // line, e.g. 3 lines give 96; zero or less keeps 64 to 150.
                    if (element.NumberOfLines > 0)
                    {
                        editField.InitialHeight = editField.MaxHeight = element.NumberOfLines * 32;
                    }
                    // The field's text binds CurrentValue on the element, the context set in its
                    // initializer.
                    editField.SetBinding(ZalvarenCommentField.TextProperty, "CurrentValue");

                    stack.Children.Add(editField);

                    return CreateCell(element, stack, false);

                }
                else if (uie is UiElementPictureBox)
                {
                    // Picture box rows show a picture, with an optional rotate button above it
                    // when AllowPictureRotation is set, and a note-style caption below.
                    UiElementPictureBox element = uie as UiElementPictureBox;
                    var stack = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, BindingContext = element };

                    // The element's VerticalMargin is applied both above and below the picture.
                    var picture = new Image { BindingContext = element, Aspect = Aspect.AspectFit, Margin = new Thickness(0, element.VerticalMargin, 0, element.VerticalMargin) };
                    // default alignment at the start of screen on new line
                    // with old htm files (instead of _AttributeList_gen.htm and _ParameterConfig_gen.htm files) -> just alignment at the screen start
                    if (string.IsNullOrEmpty(element.HorizontalOption))
                    {
                        picture.HorizontalOptions = element.AllowPictureRotation ? LayoutOptions.Center : LayoutOptions.Start;
                    }
                    else
                    {
                        // An unparsable option string falls back to the same default as an empty
                        // one, so a bad value never stops the row from being built.
                        try
                        {
                            var lOC = new LayoutOptionsConverter();
                            // LayoutOptionsConverter parses option names, so for example "End"
                            // gives LayoutOptions.End. A string it cannot parse throws and is
                            // handled by the catch below.
                            picture.HorizontalOptions = (LayoutOptions)lOC.ConvertFromInvariantString(element.HorizontalOption);
                        }
                        catch
                        {
                            picture.HorizontalOptions = element.AllowPictureRotation ? LayoutOptions.Center : LayoutOptions.Start;
                        }
                    }

                    // special case (because of old devices), Check as short information compared to device detail page
                    if (element.Source != null && element.Source.ToString().EndsWith("Zeichenfolge_Check.png") && element.HeightRequest != null)
                    {
                        // HeightRequest is nullable, and this case is only entered when it has a
                        // value, so the casts here always succeed.
                        picture.HeightRequest = (double)element.HeightRequest;
                        // The width keeps a fixed 251:31 ratio to the requested height, so a
                        // height of 31 gives a width of 251 and a height of 62 gives 502;
                        // AspectFill then fills that box.
                        picture.WidthRequest = 251 * (double)element.HeightRequest / 31;
                        picture.Aspect = Aspect.AspectFill;
                    }

                    picture.SetBinding(Image.SourceProperty, "Source", BindingMode.OneWay, _pageImageConverter);
                    // The picture hides through the shared converter when Source is null or empty.
                    // The property name comes from nameof, so renaming Source keeps this binding
                    // valid.
                    picture.SetBinding(VisualElement.IsVisibleProperty, nameof(UiElementPictureBox.Source), converter: _nullOrEmptyToHiddenConverter);

                    // The grid is aligned by AllowPictureRotation alone, centered or at the start.
                    // A HorizontalOption parsed above affects only the picture inside the grid.
                    Grid pictureGrid = new Grid();
                    pictureGrid.HorizontalOptions = element.AllowPictureRotation ? LayoutOptions.Center : LayoutOptions.Start;
                    pictureGrid.Children.Add(picture);

                    if (element.AllowPictureRotation)
                    {
                        // symbol overlay for rotate button
                        var rotateLabel = new Label
                        {
                            Text = JalvaVioIcon.RotateLeft,
                            TextColor = ZalvarenColors.TextWhiteColor,
                            Style = ZalvarenImageStyles.GlyphTableActionStyle,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                        };

                        // use external class (instead of a Grid) to set 'cell' light transparent and around, it is no problem to ignore the hit area
                        // may if a grid is used, the background will be changed when user tap outside of the symbol, maybe 'round' back color is needed
                        var rotateFrame = new Frame
                        {
                            BackgroundColor = ZalvarenColors.FromHex("#55000000"),
                            Padding = 5,
                            CornerRadius = 5,
                            Margin = new Thickness(0, 3, 0, 0),
                            Content = rotateLabel,
                            HorizontalOptions = LayoutOptions.End
                        };


                        // The rotate frame uses the same Source rule as the picture, so it
                        // vanishes together with an empty picture. Its tap runs
                        // RotatePictureCommand, which is assigned once at build time.
                        rotateFrame.SetBinding(VisualElement.IsVisibleProperty, nameof(UiElementPictureBox.Source), converter: _nullOrEmptyToHiddenConverter);
                        rotateFrame.GestureRecognizers.Add(new TapGestureRecognizer { Command = element.RotatePictureCommand });

                        // The rotate frame is placed above the picture grid and aligned to the
                        // right edge by its End option.
                        var imageAndLabelLabel = new StackLayout { Orientation = StackOrientation.Vertical };
                        imageAndLabelLabel.Children.Add(rotateFrame);
                        imageAndLabelLabel.Children.Add(pictureGrid);

                        // The picture grid is hidden whenever the image source becomes null, so
                        // the rotate overlay and empty grid take no room; the comparison ignores
                        // case of the property name.
                        picture.PropertyChanged += (a, e) =>
                        {
                            if (e.PropertyName.ToLower() == "source")
                            {
                                if (picture.Source == null)
                                {
                                    pictureGrid.IsVisible = false;
                                }
                                else
                                {
                                    pictureGrid.IsVisible = true;
                                }
                            }
                        };

                        stack.Children.Add(imageAndLabelLabel);
                    }
                    else
                    {
                        stack.Children.Add(pictureGrid);

                    }


                    // The caption below the picture binds the element's Label in the note style,
                    // like a note row.
                    Label valueLabel = new Label
                    {
                        BindingContext = uie,
                        VerticalOptions = LayoutOptions.Start,
                        Style = ZalvarenLabelStyles.NoteStyle
                    };

                    valueLabel.SetBinding(Label.TextProperty, "Label");
                    stack.Children.Add(valueLabel);

                    return CreateCell(element, stack, false);

                }
                else if (uie is UiElementGenericTable)
                {
                    // Generic tables skip CreateCell, so the returned layout has no separator, no
                    // arrow and no Visible binding.
                    UiElementGenericTable element = uie as UiElementGenericTable;

                    // Grid style gets a selectable GridTable; any other style falls through to the
                    // event list table.
                    if (element.Style == UiElementGenericTable.TableStyle.Grid)
                    {
			                    // The grid table path wraps the table and its optional button bar
			                    // in a stack with 6 units of padding on every side.
			                    var mainLayout = new StackLayout { Padding=new Thickness(6) };

                        // The first constructor argument is true only on tablets. The table always
                        // requests a height of 280.
                        GridTable table = new GridTable(Device.Idiom == TargetIdiom.Tablet, true)
                        {
                            HeightRequest = 280,
                        };

                        // The element initializes and selects through these delegates, so it never
                        // holds the control itself; column -1 selects the whole row.
                        element.InitGridTableControl = table.Initialize;
                        element.SetSelection = (r) => table.UpdateSelection(r, -1);

                        mainLayout.Children.Add(table);

                        // The button bar is added only when there are buttons; icons become
                        // tappable glyph labels, others regular buttons.
                        if (element.Buttons.Length != 0)
                        {
                            // Buttons go into a wrapping flex row spaced evenly, so a long set
                            // continues onto further lines.
                            var grid = new FlexLayout { Wrap = FlexWrap.Wrap, AlignItems = FlexAlignItems.Center, JustifyContent = FlexJustify.SpaceEvenly };

                            foreach (var item in element.Buttons)
                            {
                                // Icon buttons become glyph labels that show IconId and use a tap
                                // recognizer. Other buttons are Buttons showing Label. Both hide
                                // through their item's Visible flag.
                                if (item.IsIcon)
                                {
                                    var button = new Label
                                    {
                                        Style = ZalvarenImageStyles.GlyphTableActionStyle,
                                        BindingContext = item,
                                    };
                                    button.SetBinding(Label.TextProperty, nameof(UiElementGenericTable.ButtonItem.IconId));
                                    button.SetBinding(VisualElement.IsVisibleProperty, nameof(UiElementGenericTable.ButtonItem.Visible));
                                    // ClickCommand is assigned once here, so replacing it on the
                                    // item later does not reach this control.
                                    button.GestureRecognizers.Add(new TapGestureRecognizer() { Command = item.ClickCommand });

                                    grid.Children.Add(button);
                                }
                                else
                                {
                                    var button = new Button
                                    {
                                        BindingContext = item,
                                        Command = item.ClickCommand,
                                    };

                                    button.SetBinding(Button.TextProperty, nameof(UiElementGenericTable.ButtonItem.Label));
                                    button.SetBinding(VisualElement.IsVisibleProperty, nameof(UiElementGenericTable.ButtonItem.Visible));

                                    grid.Children.Add(button);
                                }
                            }

                            mainLayout.Children.Add(grid);
                        }

                        // The table reports selection changes to the element through this
                        // delegate, the reverse of SetSelection, which goes from the element to
                        // the table.
                        table.SelectionChanged = element.OnSelectionChanged;
                        return mainLayout;
                    }

                    // The event list path sets only InitGridTableControl. SetSelection and the
                    // table's selection callback are not wired on this path.
                    var eventListTableLayout = new StackLayout { Padding = new Thickness(6) };
                    var eventListTable = new EventListViewTable();

                    element.InitGridTableControl = eventListTable.Initialize;

                    eventListTableLayout.Children.Add(eventListTable);

                    // The button bar here is built exactly as in the grid path: glyph labels for
                    // icon items and Buttons for the rest.
                    if (element.Buttons.Length != 0)
                    {
                        var grid = new FlexLayout { Wrap = FlexWrap.Wrap, AlignItems = FlexAlignItems.Center, JustifyContent = FlexJustify.SpaceEvenly };

                        foreach (var item in element.Buttons)
                        {
                            if (item.IsIcon)
                            {
                                var button = new Label
                                {
                                    Style = ZalvarenImageStyles.GlyphTableActionStyle,
                                    BindingContext = item,
                                };
                                button.SetBinding(Label.TextProperty, nameof(UiElementGenericTable.ButtonItem.IconId));
                                button.SetBinding(VisualElement.IsVisibleProperty, nameof(UiElementGenericTable.ButtonItem.Visible));
                                button.GestureRecognizers.Add(new TapGestureRecognizer() { Command = item.ClickCommand });

                                grid.Children.Add(button);
                            }
                            else
                            {
                                var button = new Button
                                {
                                    BindingContext = item,
                                    Command = item.ClickCommand,
                                };

                                button.SetBinding(Button.TextProperty, nameof(UiElementGenericTable.ButtonItem.Label));
                                button.SetBinding(VisualElement.IsVisibleProperty, nameof(UiElementGenericTable.ButtonItem.Visible));

                                grid.Children.Add(button);
                            }
                        }

                        eventListTableLayout.Children.Add(grid);
                    }

                    return eventListTableLayout;

                }
                else if (uie is UIElementRadioButton radioButtonElement)
                {
                    // Radio rows bind the element's Visible and Enabled flags on the outer stack,
                    // so a hidden element removes the caption and all options together.
                    var stack = new StackLayout {
                        BindingContext = radioButtonElement,
                        Spacing = 0,
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    stack.SetBinding(VisualElement.IsVisibleProperty, "Visible");
                    stack.SetBinding(VisualElement.IsEnabledProperty, "Enabled");
                    

                    var label = CreateLabel(radioButtonElement);
                    // Word wrap replaces truncation, so long captions continue over several lines.
                    label.LineBreakMode = LineBreakMode.WordWrap;
                    // A disabled label turns light grey through this trigger.
                    label.Style = new Style(typeof(Label)) { 
                        Triggers = { 
                            new Trigger(typeof(Label))
                            {
                                Property = VisualElement.IsEnabledProperty,
                                Value = false,
                                Setters =
                                {
                                    new Setter
                                    {
                                          Property = RadioButton.TextColorProperty,
                                          Value = ZalvarenColors.TextLightGreyColor,
                                    }
                                }
                            }
                        }
                    };
                    label.SetBinding(VisualElement.IsEnabledProperty, "Enabled");
                    stack.Children.Add(label);

                    // The inline edit size lays the options side by side; anything else stacks
                    // them.
                    var radioGroup = new StackLayout { Orientation = (radioButtonElement.EditSize == EditSize.InlineRadioButtons ? StackOrientation.Horizontal : StackOrientation.Vertical) };
                    radioGroup.SetBinding(VisualElement.IsEnabledProperty, "Enabled");
                    foreach (var item in radioButtonElement.Items)
                    {
                        // Each option binds Value, IsSelected and IsEnabled on its own item.
                        // GroupName is the element Id, so the platform keeps only one button
                        // checked among the options of that element.
                        var radioBtn = new RadioButton
                        {
                            BindingContext = item,
                            Value = item.Value,
                            Content = item.Label,
                            GroupName = radioButtonElement.Id,
                        };

                        // The shared style is applied only if the app resource exists and really
                        // is a Style.
                        if (Application.Current.Resources.TryGetValue("ZalvarenRadioButtonStyle", out var style))
                        {
                            if (style is Style radioButtonStyle)
                            {
                                radioBtn.Style = radioButtonStyle;
                            }
                        }

                        // Value is both set in the initializer and bound, so it follows the item's
                        // Value once the binding resolves.
                        radioBtn.SetBinding(RadioButton.ValueProperty, "Value");
                        radioBtn.SetBinding(RadioButton.IsCheckedProperty, "IsSelected");
                        radioBtn.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");

                        // The handler forwards the group name, which is the element Id, together
                        // with the checked button's Value. If SelectionChanged is null, nothing is
                        // raised.
                        radioBtn.CheckedChanged += (s, e) =>
                        {
                            var button = s as RadioButton;
                            // Only the newly checked button raises the selection, so the unchecked
                            // partner does not fire a second call.
                            if (e.Value)
                            {
                                radioButtonElement.SelectionChanged?.Invoke(button.GroupName, button.Value);
                            }
                        };
                        radioGroup.Children.Add(radioBtn);
                    }
                    // Enabled is bound on the stack, label and group so the whole option block
                    // dims together.
                    stack.Children.Add(radioGroup);

                    // No arrow and no tap recognizer are used. Selection happens only through the
                    // radio buttons.
                    return CreateCell(radioButtonElement, stack, false);
                }

            // Unknown element kinds produce a zero-height box so the page still lays out.
            return new BoxView() { HeightRequest = 0 };
        }

        /// <summary>
        /// Gives the same one-unit line in the separator color as the one CreateCell adds, but
        /// without a visibility binding.
        /// </summary>
        public View CreateSeparatorLine()
            => new BoxView { Color = ZalvarenColors.RowSeparatorColor, HeightRequest = 1, HorizontalOptions = LayoutOptions.Fill };

        /// <summary>
        /// Builds the standard caption: a truncating label aligned to the top, in the default
        /// foreground and the parameter name font size, bound to Label. Several callers change its
        /// color, size or margin afterwards.
        /// </summary>
        private static Label CreateLabel(UiElement uie) => new TruncLabel
        {
            BindingContext = uie,
            VerticalOptions = LayoutOptions.Start,
            TextColor = ZalvarenColors.DefaultForegroundColor,
            FontSize = ParameterNameFontSize
        }.Self(x => x.SetBinding(Label.TextProperty, "Label"));

        /// <summary>
        /// Wraps a row: a separator bound to SeparatorIsVisible, then a horizontal stack with
        /// optional status icon, the content and optional arrow; the cell hides through Visible.
        /// </summary>
        private View CreateCell(
          UiElement uie,
          View innerElement,
          bool withArrow,
          TapGestureRecognizer tapGestureRecognizer = null,
          double topPadding = 4,
          double bottomPadding = 4,
          bool centerArrow = true)
        {
          // The cell copies the inner view's binding context, which every caller here sets to the
          // element itself. Both the Visible binding added at the end and the inner stack resolve
          // against that context.
          var cellStack = new StackLayout
          {
            Orientation = StackOrientation.Vertical,
            HorizontalOptions = LayoutOptions.Fill,
            BindingContext = innerElement.BindingContext,
            Spacing = 1,
            Padding = new Thickness(0, 4, 4, 0)
          };

          // The separator comes first and binds SeparatorIsVisible on uie, so each element decides
          // whether a line appears above it.
          cellStack.Children.Add(new BoxView
          {
            BindingContext = uie,
            Color = ZalvarenColors.RowSeparatorColor,
            HeightRequest = 1,
            HorizontalOptions = LayoutOptions.Fill,
          }.Self(_ => _.SetBinding(VisualElement.IsVisibleProperty, nameof(UiElement.SeparatorIsVisible))));

          // An Indent above 1 gives 25 units of left padding, otherwise 5. For example, Indent 2
          // gives 25, while Indent 0 or 1 gives 5. The right padding is always 5, and top and
          // bottom come from the arguments.
          var innerStack = new StackLayout
          {
            Orientation = StackOrientation.Horizontal,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(uie.Indent > 1 ? 25 : 5, topPadding, 5, bottomPadding),
            BindingContext = innerElement.BindingContext
          };


          // Only menu items with ShowStatusIcon get a 32 by 32 status image, placed left of the
          // content.
          if (uie is UIElementMenuItem menuItem)
          {
            if (menuItem.ShowStatusIcon)
            {
              var optionalStatusIcon = new Image()
              {
                BindingContext = uie,
                HeightRequest = 32,
                WidthRequest = 32
              }
              .Self(_ => _.SetBinding(Image.SourceProperty, nameof(UIElementMenuItem.StatusIconValue), BindingMode.OneWay, _statusIconConverter));

              // The status icon also takes the row's recognizer, so tapping the icon runs the same
              // command as tapping the text.
              if (tapGestureRecognizer != null)
              {
                optionalStatusIcon.GestureRecognizers.Add(tapGestureRecognizer);
              }

              innerStack.Children.Add(optionalStatusIcon);
            }
          }

          innerStack.Children.Add(innerElement);

          // The same recognizer is attached to the row, status icon and arrow, so a tap anywhere
          // in the row runs one command.
          if (tapGestureRecognizer != null)
          {
            innerStack.GestureRecognizers.Add(tapGestureRecognizer);
          }

          // The arrow comes last in the horizontal stack, to the right of the content.
          if (withArrow)
          {
            var arrow = new DisclosureIndicatorLabel();
                if (!centerArrow)
                {
                    // When the arrow is not centered, it sits 12 units below the top of the row.
                    arrow.Margin = new Thickness(0, 12, 0, 0);
                    arrow.VerticalOptions = LayoutOptions.Start;
                }
                // The arrow shows only while the element is enabled.
                arrow.SetBinding(VisualElement.IsVisibleProperty, nameof(UiElement.Enabled));
                if (tapGestureRecognizer != null)
                    arrow.GestureRecognizers.Add(tapGestureRecognizer);
                innerStack.Children.Add(arrow);
            }

            // The inner stack follows the separator. The Visible binding on the outer stack
            // therefore hides the separator, content and arrow together.
            cellStack.Children.Add(innerStack);
            cellStack.SetBinding(VisualElement.IsVisibleProperty, nameof(UiElement.Visible));
            return cellStack;
        }

        /// <summary>
        /// Builds the comment popup: a header label, a fixed-height editor limited to maxLength
        /// characters, and an OK/Cancel button line, all bound by the given property paths on vm.
        /// </summary>
        public static View CreateCommentView(object vm, string commentHeaderTextBinding, string commentTextBinding, string okButtonTextBinding, string okButtonCommandBinding, string cancelButtonTextBinding, string cancelCommandBinding, int maxLength)
        {
            // The absolute layout places three siblings: a stack filling the whole area as
            // background, the editor, and the button line.
            AbsoluteLayout mainLayout = new AbsoluteLayout();

            // The stack holds only the header label and provides the background over the full
            // popup area.
            StackLayout stack = new StackLayout { BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor, Padding = 4, BindingContext = vm };

            double labelHeight = 32;
            Label label = new Label()
            {
                HeightRequest = labelHeight,
                BindingContext = vm,
            };
            // The header text binds the given path on vm. The label requests 32 units, the same
            // height used when placing the buttons.
            label.SetBinding(Label.TextProperty, commentHeaderTextBinding);

            stack.Children.Add(label);

            // Display sizes come in physical pixels, so dividing by density gives
            // device-independent units that match layout sizes.
            var screenHeight = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
            var screenWidth = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;

            // Phones give the editor 40% of the screen height and tablets 33%; on a 800-unit-high
            // phone that is 320 units.
            var labelEditorHeight = screenHeight * (Device.Idiom != TargetIdiom.Tablet ? 0.4 : 0.33);

            // The editor is built with AutoSize set to TextChanges, and that setting is switched
            // off again once its bounds are set.
            Xamarin.Forms.Editor editor = new Xamarin.Forms.Editor()
            {
                MaxLength = maxLength,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                AutoSize = EditorAutoSizeOption.TextChanges,
                FontSize = AppConstants.ParameterValueFontSize,
                BindingContext = vm
            };

            // Editor text binds two-way by default, so typing writes back to the given path on vm.
            editor.SetBinding(Xamarin.Forms.Editor.TextProperty, commentTextBinding);

            // A separate factory builds the OK/Cancel line from the four binding paths. The line
            // gets a 4-unit horizontal margin here.
            var buttonStack = new ZALVAREN.EddDtmSuite.APP.Model.Pages.PopupViewFactory().CreateButtonLine(vm, okButtonTextBinding, okButtonCommandBinding, cancelButtonTextBinding, cancelCommandBinding);
            buttonStack.Margin = new Thickness(4, 0);

            mainLayout.Children.Add(stack);
            // The stack's flags are All with bounds 0, 0, 1, 1, so it stretches across the whole
            // popup.
            AbsoluteLayout.SetLayoutFlags(stack, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(stack, new Rectangle(0, 0, 1, 1));

            mainLayout.Children.Add(editor);
            AbsoluteLayout.SetLayoutFlags(editor, AbsoluteLayoutFlags.WidthProportional);
            // The editor starts at y 30 with proportional width, while its height stays absolute
            // at the computed editor height.
            AbsoluteLayout.SetLayoutBounds(editor, new Rectangle(0, 30, 1, labelEditorHeight));
            // The width request is 80% of the screen width. On a 400-unit-wide screen that is 320
            // units.
            editor.WidthRequest = screenWidth * 0.8;
            // Auto sizing is switched off after the bounds are set so the editor keeps the fixed
            // height and scrolls instead of growing.
            editor.AutoSize = EditorAutoSizeOption.Disabled;

            mainLayout.Children.Add(buttonStack);

            double buttonStackHeight = 44;
            // Only the width of the button line is proportional. Its y position and 44-unit height
            // stay absolute.
            AbsoluteLayout.SetLayoutFlags(buttonStack, AbsoluteLayoutFlags.WidthProportional);
            // The buttons sit right below label plus editor; with label 32 and editor 320 they
            // start at y 352.
            AbsoluteLayout.SetLayoutBounds(buttonStack, new Rectangle(0, labelEditorHeight + labelHeight, 1, buttonStackHeight));


            // Total height is label plus editor plus buttons, e.g. 32 + 320 + 44 = 396, so the
            // popup host reserves exactly the space laid out.
            return new ContentView { Content = mainLayout, HeightRequest = labelEditorHeight + labelHeight + buttonStackHeight };


        }

        /// <summary>
        /// Device list row of the scan lists: a simple row shows the status indicators, a selectable one a check box.
        /// </summary>
        public static ViewCell CreateDeviceListItemTemplate(object ListItemViewModel, bool IsSimpleListItem, bool IsSelectableListItem, DeviceListItemImageConverter ImageConverter, NamurIconSourceConverter NamurIconConverter, BoolToOpacityConverter BoolToOpacityConverter, DeviceBackgroundColorConverter DeviceItemBackColorConverter)
        {
            // Delegates to the full overload with a null address label, so the row uses the layout
            // without an address line.
            return CreateDeviceListItemTemplate(null, IsSimpleListItem, IsSelectableListItem, ImageConverter, NamurIconConverter, BoolToOpacityConverter, DeviceItemBackColorConverter);
        }

        /// <summary>
        /// Builds a device list row; with a status indicator it adds value, signal and status icons
        /// plus an arrow, otherwise a check box when selection is on, else only the arrow.
        /// </summary>
        public static ViewCell CreateDeviceListItemTemplate(string addressLabel, bool showStatusIndicator, bool showSensorSelection, DeviceListItemImageConverter imageConverter, NamurIconSourceConverter namurIconConverter, BoolToOpacityConverter boolToOpacityConverter, DeviceBackgroundColorConverter deviceBackgroundColorConverter)
        {

            // The device image comes from DtmId through the image converter, is 36 units wide, and
            // has a 4-unit left margin.
            var image = new Image { WidthRequest = 36, Margin = new Thickness(4, 0, 0, 0) };
            image.SetBinding(Image.SourceProperty, "DtmId", BindingMode.OneWay, imageConverter);

            // The three status views stay null unless showStatusIndicator is true, and they are
            // only used in the matching branch further down.
            Image namurIcon = null;
            Label rssiIcon = null;
            Label exposedPv = null;

            if (showStatusIndicator)
            {
                // The status image is 22 by 22, right aligned, and binds NamurIcon through the
                // status converter.
                namurIcon = new Image { HeightRequest = 22, WidthRequest = 22, HorizontalOptions = LayoutOptions.End };
                namurIcon.SetBinding(Image.SourceProperty, "NamurIcon", BindingMode.OneWay, namurIconConverter);

                // The signal glyph binds both its text and its color from the item, and the bound
                // color replaces the initial one.
                rssiIcon = new Label { TextColor = ZalvarenColors.VisualElementsColor, Style = ZalvarenImageStyles.GlyphStyle };
                rssiIcon.SetBinding(Label.TextProperty, "RssiIcon");
                rssiIcon.SetBinding(Label.TextColorProperty, "RssiIconColor");

                // The exposed value uses an 11-point font, right aligned at the bottom, and binds
                // ExposedPv.
                exposedPv = new Label { FontSize = 11, HorizontalTextAlignment = TextAlignment.End, VerticalOptions = LayoutOptions.End };
                exposedPv.SetBinding(Label.TextProperty, nameof(DeviceListItem.ExposedPv));
            }

            // A single arrow object is created. It is added in the status case and in the plain
            // case, while selectable rows show the check box instead.
            var disclosureIndicatorLabel = new DisclosureIndicatorLabel();

            View selectionView = null;

            if (showSensorSelection)
            {

                // The check box is a square character with the check glyph laid over it at the
                // same origin inside an absolute layout.
                var absoluteLayout = new AbsoluteLayout();
                var selectedLabel = new Label
                {
                    Text = JalvaVioIcon.Check,
                    FontSize = 26,
                    WidthRequest = 26,
                    HeightRequest = 26,
                    Margin = new Thickness(0, 3, 0, 0),
                    Style = ZalvarenImageStyles.GlyphStyle
                };
                // Opacity follows IsChecked directly, so the check mark shows over the box only
                // when true.
                selectedLabel.SetBinding(VisualElement.OpacityProperty, nameof(DeviceListItem.IsChecked), BindingMode.OneWay);
                absoluteLayout.Children.Add(new Label { Text = "□", FontSize = 26, TextColor = ZalvarenColors.VisualElementsColor });
                absoluteLayout.Children.Add(selectedLabel);
                selectionView = absoluteLayout;

            }

            // The tag is shown in bold and the name with serial number in detail style. Both
            // truncate when space runs short.
            var deviceTag = new TruncLabel { Style = ZalvarenLabelStyles.TableCellBoldStyle };
            deviceTag.SetBinding(Label.TextProperty, "DeviceTag");
            var deviceNoSerialNumber = new TruncLabel { Style = ZalvarenLabelStyles.TableCellDetailStyle };
            deviceNoSerialNumber.SetBinding(Label.TextProperty, "DeviceNameAndSerialNumber");

            StackLayout content;

            // A non-null address label puts the caption, address and tag on one line above name
            // and serial number.
            if (addressLabel != null)
            {
                // The address aligns to the top and binds Address on the item.
                var address = new Label { VerticalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.Start };
                address.SetBinding(Label.TextProperty, "Address");

                // In the address layout, the row starts with the device image and uses 6 units of
                // padding.
                content = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = 6, Children = { image } };
                content.Children.Add(new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(5, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children = { new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = addressLabel }, address, deviceTag } } },
                }.Self(_ => _.Children.Add(deviceNoSerialNumber)));
            }
            else
            {
                // Without an address, the tag is stacked above the name and serial number with 10
                // units of padding and no spacing.
                content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = 4,
                    Spacing = 2,
                    Children = { image, new StackLayout
          {
            Orientation = StackOrientation.Vertical,
            Padding = new Thickness(10, 10),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Spacing = 0,
            Children = { deviceTag, deviceNoSerialNumber },
          } },
                };
            }

            // Status mode appends the value and icon column and then the arrow, and dims the tag,
            // detail text and image for inaccessible devices.
            if (showStatusIndicator)
            {
                // The column puts the exposed value above a row holding the signal glyph and then
                // the status icon, each with an 8-unit top margin.
                content.Children.Add(
                  new StackLayout
                  {
                      Orientation = StackOrientation.Vertical,
                      Margin = new Thickness(0, 8, 0, 0),
                      Spacing = 1,
                      Children = { exposedPv, new StackLayout
          {
            Orientation = StackOrientation.Horizontal,
            Margin = new Thickness(0, 8, 0, 0),
            Spacing = 1,
            Children = { rssiIcon, namurIcon },
          } }
                  });
                content.Children.Add(disclosureIndicatorLabel);

                // The true parameter goes to the opacity converter so inaccessible devices appear
                // dimmed.
                deviceTag.SetBinding(VisualElement.OpacityProperty, new Binding(nameof(DeviceListItem.DeviceAccessible), BindingMode.OneWay, boolToOpacityConverter, true));
                deviceNoSerialNumber.SetBinding(VisualElement.OpacityProperty, new Binding(nameof(DeviceListItem.DeviceAccessible), BindingMode.OneWay, boolToOpacityConverter, true));
                image.SetBinding(VisualElement.OpacityProperty, new Binding(nameof(DeviceListItem.DeviceAccessible), BindingMode.OneWay, boolToOpacityConverter, true));
            }
            else if (showSensorSelection)
            {
                // Selectable rows end with the check box and have no arrow.
                content.Children.Add(selectionView);
            }
            else
            {
                content.Children.Add(disclosureIndicatorLabel);
            }

            // In every mode the row background follows DeviceAccessible through the background
            // color converter.
            content.SetBinding(VisualElement.BackgroundColorProperty, nameof(DeviceListItem.DeviceAccessible), BindingMode.OneWay,
              converter: deviceBackgroundColorConverter);

            // The ViewCell sets no binding context, so the bindings resolve against whatever item
            // the list assigns to the cell.
            return new ViewCell { View = content };

        }

        /// <summary>
        /// Picks a dedicated page for known page ids; any other id gets the generic page.
        /// </summary>
        public static ContentView CreatePageView(IPageViewModel model, ISplitViewController parent)
        {
            // Matching on PageId is exact and case-sensitive. Several ids share one page class,
            // and every page receives the same model and parent.
            switch (model.PageId)
            {
                case "AdjLinearization":
                    return new ProtracLinTabView(model, parent);

                // Both clock ids open the same real-time clock page.
                case "RealtimeClock":
                case "RealtimeClockMet":
                    return new RealTimeClock(model, parent);

                case "Echokurve":
                    return new EchoCurvePage(model, parent);

                case "ImpedanceCurve":
                    return new ImpedanceCurvePage(model, parent);

                case "SummaryAssist":
                case "ApplicationAssiFinal":
                    return new AssistantSummaryPage(model, parent);

                // Four different list-type ids share the generic list page.
                case "EventList":
                case "PlicsMobile2MstPageApp":
                case "OutputsMetV2":
                case "DeviceTrendListMetV2":
                    return new GenericListPage(model, parent);

                case "DeviceTrendStatusMetV2":
                    return new DeviceTrendStatusMetV2Page(model, parent);

                case "SensorSelectionPagePM":
                    return new SensorSelectionPagePM(model, parent);
                case "MetSensorSelectionV2":
                    return new SensorSelectionPageMetV2(model, parent);

                case "MessageAssistantFbSelection":
                    return new MessageAssistantFbSelection(model, parent);

                case "MessageAssistantMeasuredTriggerVis":
                    return new MessageAssistantMeasuredTriggerVis(model, parent);

                case "MessageAssistantMeasuredTriggerAccuVis":
                    return new MessageAssistantMeasuredTriggerAccuVis(model, parent);

                case "AuthorizationPinPM2Assistant":
                    return new PM2AuthorizationAssistantParameterPin(model, parent);


                // Five ids lead to the same false signal suppression page.
                case "StoersignalausblendungActionFlexP3":
                case "StoersignalausblendungActionFmcw":
                case "StoersignalausblendungActionP3":
                case "Stoersignalausblendung":
                case "FalseSignalSuppression":
                    return new FalseSignalSuppressionPage(model, parent);

                case "StoersignalEditieren":
                    return new FalseSignalEditionPage(model, parent);

                // Six table ids share one linearization table page.
                case "LinearisierungTabelleFmcw":
                case "LinearisierungTabelleBar80":
                case "LinearisierungTabelleFlex80":
                case "LinearisierungTabelle":
                case "LinearisierungTabellePuls2x":
                case "LinearisierungTabelleMetV2":
                    return new LintabPage(model, parent);
                
                case "LinAssistentModeSelectionP3":
                    return new LinAssistantModeSelectionPageP3(model, parent);

                // Four empty-distance ids share one assistant page.
                case "LinAssist_EmptyDistance":
                case "LinAssist_Calc_EmptyDistance":
                case "LinAssist_Calc_HorizontalTankLevel":
                case "LinAssist_EmptyDistanceFlowQh":
                    return new LinAssistantEmptyDistancePage(model, parent);

                // Six table ids share the tank table assistant page.
                case "LinAssistentTankTable":
                case "LinAssistentTankTableBar80":
                case "LinAssist_Bearing_Table":
                case "LinAssist_Gauge_Table":
                case "LinAssist_Gauge_TableP3":
                case "LinAssist_Gauge_TableBar80":
                    return new LinAssistentTankTablePage(model, parent);

                case "LinAssist_Calc_Table":
                    return new LinAssistCalcTablePage(model, parent);

                case "LinAssist_Calc_Segment":
                    return new LinAssistantSegTankPage(model, parent);

                // Five calculation ids share the same assistant calculation page.
                case "LinAssist_Calc_VesselSize":
                case "LinAssist_Calc_UpperEnd":
                case "LinAssist_Calc_LowerEnd":
                case "LinAssist_FadingOut":
                case "LinAssist_Calc_VesselType":
                    return new LinAssistantCalcPage(model, parent);

                case "DiagnoseSensorP3_Group_RegisterTable":
                    return new ModbusRegisterDiagnoseView(model, parent);


                case "VerifyAssistentPin":
                    return new VerifyAssistentPinView(model, parent);

                case "VerifyAssistentCheckFont":
                    return new VerifyAssistentCheckFontView(model, parent);

                case "VerifyAssistentCheckSerialnumber":
                    return new VerifyAssistentCheckSerialnumberView(model, parent);

                case "VerifyAssistentFunctionCheck":
                    return new VerifyAssitentFunctionCheckView(model, parent);

                // Each of these two ids opens the safety parameter verification view.
                case "VerifyAssistentSilParameter":
                case "SetupAssist_VerifySafetyParams":
                    return new VerifyAssistentSilParameterView(model, parent);

                // These two ids likewise share the non-safety parameter verification view.
                case "VerifyAssistentNonSilParameter":
                case "SetupAssist_VerifyNotSafetyParams":
                    return new VerifyAssistentNonSilParameterView(model, parent);

                case "SetupAssist_FalseSignal":
                    return new VerifyAssistentFalseSignalView(model, parent);

                case "VerifyAssistentFinal":
                    return new VerifyAssistentFinalView(model, parent);


                case "UnlockAssistentPin":
                    return new UnlockAssistentPinView(model, parent);


                // Both application ids share one application page.
                case "ApplicationAssiApplication1":
                case "ApplicationAssiApplication2":
                    return new ApplicationAssiApplicationPage(model, parent);


                // Both ids open the same LED color page.
                case "DisplayAreasSettings":
                case "DisplayOperatingStatusMetV2":
                    return new LedColorPage(model, parent);


                case "AdjustmentAssiWell":
                    return new AdjustmentAssiWellPage(model, parent);


                case "ProviderListSelectionPM2":
                    return new ProviderListSelectionPM2Page(model, parent);


                // new State Viewer
                case "DeviceDetails":
                    return new DeviceDetailsPage(model, parent);
                case "DiagnoseStatusList":
                    return new DeviceStateListPage(model, parent);
                case "DiagnoseStatusDetail":
                    return new DeviceStateDetailPage(model, parent);

                // Any id not listed, including a null PageId, falls back to the generic page view.
                default:
                    return new GenericPageView(model, parent);
            }
        }
    }
}
