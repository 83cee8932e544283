/*
 * Builds three popup bodies in code with Xamarin.Forms: a count-rate status panel, a color picker
 * that offers either a slider over a color map or typed RGB values, and a picture action chooser.
 * Each builder takes the popup's binding context and connects controls to it through property
 * names given as strings, so renaming a view-model property quietly breaks that binding. The color
 * and picture builders return null when the context is not of their expected view-model type. The
 * count-rate builder accepts any object.
 */
using System;

using Xamarin.Forms;
using Zalvaren.App.View.Core.Styles;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using CyraRen;
using Zalvaren.App.View.Core.Converters;
using Zalvaren.App.View.Core.Helpers;

namespace ZALVAREN.EddDtmSuite.APP.Model.Pages
{
    public partial class PopupViewFactory
    {
        /// <summary>
        /// Accepts any object as context. Its labels and button read InputName, CountRateStatus,
        /// CancelButtonText and CancelCommand by name, so a context without those properties leaves
        /// them unset by the binding. The panel is always returned visible.
        /// </summary>
        View CreatePtLinGetCountsView(object bindingContext)
        {
            // No BindingContext is set here. The label inherits it from countRateLayout once it is
            // added as a child, and only then does the InputName binding resolve.
            Label inputNameLabel = new Label
            {
                FontSize = AppConstants.ParameterNameFontSize,
                TextColor = ZalvarenColors.DisabledForegroundColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center

            };
            inputNameLabel.SetBinding(Label.TextProperty, "InputName");

            Label statusLabel = new Label
            {
                BindingContext = bindingContext,
                FontSize = AppConstants.ParameterValueFontSize,
                TextColor = ZalvarenColors.DisabledForegroundColor
            };
            statusLabel.SetBinding(Label.TextProperty, "CountRateStatus");


            Button cancelButton = new Button
            {
                BindingContext = bindingContext,
                HeightRequest = 40,
                FontSize =AppConstants.ParameterValueFontSize
            };
            cancelButton.SetBinding(Button.TextProperty, "CancelButtonText");
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");

            StackLayout countRateLayout = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 10),
                MinimumWidthRequest = MinimumWidth,
                BindingContext = bindingContext,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1,
                Children =
                {
                    inputNameLabel,
                    new BoxView{WidthRequest=270, HeightRequest=1, BackgroundColor = AppConstants.LightGrayBackgroundColor},
                    statusLabel,
                    cancelButton
                }                
            };

            countRateLayout.IsVisible = true;
            return countRateLayout;
        }

        /// <summary>
        /// Returns null for any context that is not an AmColorSelection. Otherwise it builds a
        /// two-row option grid. Row 0 pairs a radio glyph with a color-map image and a slider. Row
        /// 1 pairs a second glyph with R, G and B entries and a preview swatch. The UseColorMap and
        /// UseRgbValues flags enable one side or the other.
        /// </summary>
        View CreateColorSelectionView(object bindingContext)
        {
            if (!(bindingContext is AmColorSelection viewModel))
                return null;

            Label errorLabel = new Label
            {
                TextColor = ZalvarenColors.ErrorColor,
                FontSize = AppConstants.ParameterNameFontSize,
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                MinimumHeightRequest = 100
            };
            // The error text is shown only while ErrorIsVisible is true, so the label takes no
            // space when there is no error.
            errorLabel.SetBinding(Label.TextProperty, "ErrorInformation");
            errorLabel.SetBinding(VisualElement.IsVisibleProperty, "ErrorIsVisible");


            // Name and SubTitle are copied once at build time rather than bound, so later changes
            // to them on the view model do not reach these labels.
            Label label = new Label
            {
                Text = viewModel.Name,
                FontSize = AppConstants.ParameterNameFontSize,
                TextColor = ZalvarenColors.GreyColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            Label subTitleLabel = new Label
            {
                Text = viewModel.SubTitle,
                FontSize = AppConstants.SmallTextFontSize,
                TextColor = ZalvarenColors.GreyColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            // Column 0 is a fixed 40 units wide to hold the radio glyphs, and column 1 takes the
            // remaining width. Both rows size to their content.
            Grid labelGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = new GridLength(40, GridUnitType.Absolute) },
                    new ColumnDefinition{ Width = GridLength.Star }
                }
            };

            // This radio button is a Label, not a RadioButton. Its glyph comes from UseColorMap
            // through OptionGlyphConverter, and a tap runs RadioButtonMapCommand. The command is
            // read from the view model once, when the view is built.
            var label0 = new Label
            {
                BindingContext = bindingContext,
                Style = ZalvarenImageStyles.GlyphRadioButtonStyle
            };
            label0.GestureRecognizers.Add(new TapGestureRecognizer { Command = viewModel.RadioButtonMapCommand });
            label0.SetBinding(Label.TextProperty, "UseColorMap", converter: new OptionGlyphConverter());
            labelGrid.Children.Add(label0, 0, 0);

            Image image = new Image
            {
                BindingContext = bindingContext,
                Source = DtmPicturesLib.GetImage("Misc.LedColorMap.png"),
                HeightRequest = 40,
                Margin = new Thickness(15, 0),
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The map image's opacity is bound to MapOpacity, so it can be dimmed while the RGB
            // option is active.
            image.SetBinding(VisualElement.OpacityProperty, "MapOpacity");

            Slider slider = new Slider
            {
                BindingContext = bindingContext,
                Minimum = 0,
                Margin = new Thickness(0, 5),
                ThumbColor = ZalvarenColors.ParametrizationTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Maximum must be bound before Value. Because BindingContext is already set, each
            // SetBinding applies at once, and a Slider clamps Value into Minimum..Maximum. With
            // MaxColorIndex 10 and SliderValue 7, this order keeps 7. Reversed, 7 would meet the
            // default Maximum of 1, be clamped to 1, and the TwoWay binding could write 1 back to
            // SliderValue.
            slider.SetBinding(Slider.MaximumProperty, "MaxColorIndex");
            // The slider is usable only while the color-map option is chosen.
            slider.SetBinding(VisualElement.IsEnabledProperty, "UseColorMap");
            slider.SetBinding(Slider.ValueProperty, "SliderValue", mode: BindingMode.TwoWay);

            var colorStack = new StackLayout
            {
                Children = { image, slider },
                Spacing = 0,
                Padding = new Thickness(0, 0, 20, 0)
            };
            labelGrid.Children.Add(colorStack, 1, 0);



            // Second radio glyph, for the RGB option, placed in row 1, column 0. It works like
            // label0 but uses UseRgbValues and RadioButtonRgbCommand.
            Label labelC0 = new Label
            {
                BindingContext = bindingContext,
                Style = ZalvarenImageStyles.GlyphRadioButtonStyle
            };
            labelGrid.Children.Add(labelC0, 0, 1);
            labelC0.GestureRecognizers.Add(new TapGestureRecognizer { Command = viewModel.RadioButtonRgbCommand });
            labelC0.SetBinding(Label.TextProperty, "UseRgbValues", converter: new OptionGlyphConverter());



            Entry rEntry, gEntry, bEntry;

            // Three rows, one per channel. Column 0 sizes to the channel caption and column 1
            // stretches for the entry. IsEnabled and Opacity follow the RGB option as a whole.
            Grid rgbGrid = new Grid
            {
                BindingContext = bindingContext,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = GridLength.Auto },
                    new ColumnDefinition{ Width = GridLength.Star }
                }
            };
            rgbGrid.SetBinding(VisualElement.IsEnabledProperty, "UseRgbValues");
            rgbGrid.SetBinding(VisualElement.OpacityProperty, "RgbOpacity");


            var redLabel = new Label
            {
                BindingContext = bindingContext,
                FontSize = AppConstants.ParameterNameFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // Channel captions are bound (RedLabelText and the two below) rather than fixed
            // strings.
            redLabel.SetBinding(Label.TextProperty, "RedLabelText");
            rgbGrid.Children.Add(redLabel, 0, 0);

            var greenLabel = new Label
            {
                BindingContext = bindingContext,
                FontSize = AppConstants.ParameterNameFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            greenLabel.SetBinding(Label.TextProperty, "GreenLabelText");
            rgbGrid.Children.Add(greenLabel, 0, 1);

            var blueLabel = new Label
            {
                BindingContext = bindingContext,
                FontSize = AppConstants.ParameterNameFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            blueLabel.SetBinding(Label.TextProperty, "BlueLabelText");
            rgbGrid.Children.Add(blueLabel, 0, 2);


            // The entries bind TwoWay to R, G and B, so typed text goes back to the view model
            // through binding conversion. Each entry also binds its own IsEnabled to UseRgbValues,
            // in addition to the grid's binding.
            rEntry = new VvoEntry
            {
                BindingContext = bindingContext,
                TextColor = ZalvarenColors.ParametrizationTextColor,
                IsNumericInput = true,
                UseNumberKeyPad = true,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            rEntry.SetBinding(Entry.TextProperty, "R", mode: BindingMode.TwoWay);
            rEntry.SetBinding(VisualElement.IsEnabledProperty, "UseRgbValues");
            rgbGrid.Children.Add(rEntry, 1, 0);

            gEntry = new VvoEntry
            {
                BindingContext = bindingContext,
                TextColor = ZalvarenColors.ParametrizationTextColor,
                IsNumericInput = true,
                UseNumberKeyPad = true,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            gEntry.SetBinding(Entry.TextProperty, "G", mode: BindingMode.TwoWay);
            gEntry.SetBinding(VisualElement.IsEnabledProperty, "UseRgbValues");
            rgbGrid.Children.Add(gEntry, 1, 1);

            bEntry = new VvoEntry
            {
                BindingContext = bindingContext,
                TextColor = ZalvarenColors.ParametrizationTextColor,
                IsNumericInput = true,
                UseNumberKeyPad = true,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            bEntry.SetBinding(Entry.TextProperty, "B", mode: BindingMode.TwoWay);
            bEntry.SetBinding(VisualElement.IsEnabledProperty, "UseRgbValues");
            rgbGrid.Children.Add(bEntry, 1, 2);


            // Preview swatch that shows SelectedColor. It is 50 units wide and fills the row
            // height inside a 15-unit margin.
            var colorView = new BoxView
            {
                BindingContext = bindingContext,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(15)
            };
            colorView.SetBinding(BoxView.ColorProperty, "SelectedColor");


            var colorSchemeStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { rgbGrid, colorView }
            };
            labelGrid.Children.Add(colorSchemeStack, 1, 1);



            // Children run top to bottom: title, subtitle, a 10-unit transparent spacer, the
            // option grid, the error label, and the line returned by CreateButtonLineColor for
            // this view model.
            StackLayout colorSelectionLayout = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 10),
                MinimumWidthRequest = MinimumWidth,
                BindingContext = bindingContext,
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                Opacity = 1,
                Children =
                {
                    label,
                    subTitleLabel,
                    new BoxView { WidthRequest=300, HeightRequest = 10, Color = ZalvarenColors.TransparentColor },
                    labelGrid,
                    errorLabel,
                    CreateButtonLineColor(viewModel)
                }
            };

            // Unlike the count-rate panel, this panel's visibility follows EditIsVisible instead
            // of being fixed to true.
            colorSelectionLayout.SetBinding(VisualElement.IsVisibleProperty, "EditIsVisible");

            return colorSelectionLayout;
        }

        /// <summary>
        /// Returns null for any context that is not an AmPictureSelection. Otherwise it offers
        /// three RadioButtons, one per PictureActions value. The choice is written straight to
        /// viewModel.PictureAction by an event handler rather than through a binding.
        /// </summary>
        View CreatePictureSelectionView(object bindingContext)
        {
            if (!(bindingContext is AmPictureSelection viewModel))
                return null;

            Label label = new Label
            {
                Text = viewModel.Title,
                FontSize = AppConstants.ParameterNameFontSize,
                TextColor = ZalvarenColors.GreyColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness { Top = 10, Bottom = 10 }
            };

            // One handler serves all three buttons. Each button carries its enum member in Value.
            // The handler casts that back and stores it only when e.Value is true, so the event
            // raised for the button being unchecked does not overwrite the new choice.
            EventHandler<CheckedChangedEventArgs> checkChanged = (s, e) =>
                     {
                         RadioButton rb = s as RadioButton;
                         if (e.Value)
                         {
                             viewModel.PictureAction = (AmPictureSelection.PictureActions)rb.Value;
                         }
                     };

            // No button starts checked, so PictureAction keeps whatever value the view model
            // already had until the user picks one.
            RadioButton radioButtonChoose = new RadioButton
            {
                BindingContext = viewModel,
                Content = viewModel.ChoosePictureCaption,
                Value = AmPictureSelection.PictureActions.ChoosePicture,
                Style = ZalvarenLabelStyles.RadioButtonStyle
            };
            radioButtonChoose.CheckedChanged += checkChanged;

            RadioButton radioButtonTake = new RadioButton
            {
                BindingContext = viewModel,
                Content = viewModel.TakePictureCaption,
                Value = AmPictureSelection.PictureActions.TakePicture,
                Style = ZalvarenLabelStyles.RadioButtonStyle
            };
            radioButtonTake.CheckedChanged += checkChanged;

            RadioButton radioButtonDelete = new RadioButton
            {
                BindingContext = viewModel,
                Content = viewModel.DeletePictureCaption,
                Value = AmPictureSelection.PictureActions.DeletePicture,
                Style = ZalvarenLabelStyles.RadioButtonStyle
            };
            // The delete option appears only while CanDeletePicture is true. It sets
            // BindingContext explicitly, and so do its siblings, because the outer layout is given
            // none.
            radioButtonDelete.SetBinding(VisualElement.IsVisibleProperty, "CanDeletePicture");
            radioButtonDelete.CheckedChanged += checkChanged;

            // The three buttons share this parent and set no GroupName, so Xamarin.Forms groups
            // them implicitly. Checking one unchecks the others.
            StackLayout selectionLayout = new StackLayout
            {
                Orientation=StackOrientation.Vertical,
                Children = { radioButtonChoose, radioButtonTake, radioButtonDelete },
                Spacing = 10,
            };

            // The Binding to PictureSelectionModeSelected is passed into CreateButtonLine along
            // with the view model. Its margin is set on the returned view afterwards.
            var buttonLine = CreateButtonLine(viewModel,
                   new Binding("PictureSelectionModeSelected"));



            buttonLine.Margin = new Thickness(10);
            return new StackLayout
            {
                BackgroundColor = ZalvarenColors.CellBackgroundColor,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness { Left = 10 },
                MinimumWidthRequest = MinimumWidth,
                Children = { label, selectionLayout, buttonLine },
            };
        }
    }
}
