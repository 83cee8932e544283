/*
 * Draws a two-button bar for a wizard inside an absolute layout. Each half has a light background
 * box, a thin top border, and a centred image and label, with a narrow divider between the halves.
 * A tap anywhere on a half runs the view model's left or right command. The halves' opacity, the
 * content's visibility and the button texts follow view model properties through bindings. Text
 * colour depends on the configured environment and the platform.
 */
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class WizardButtons : AbsoluteLayout
    {
        public WizardButtons(IWizardButtonsViewModel viewModel)
        {
            var stateValueConverter = new StateValueConverter();
            var enabledValueConverter = new EnabledValueConverter();
            // With both flags, X, Y and width are fractions of the bar while height stays absolute
            // or AutoSize, so (0, .5, .5, AutoSize) fills the left half, centred vertically, and
            // an X of 1 pins a half-width child to the right edge.
            var layoutFlags = AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional;

            #region Controls
            // True for every environment type other than PA; it selects the company colour for
            // both button texts.
            bool isPlicsSL = Ioc.Current.GetInstance<IAppConfiguration>()
                                .CurrentBranchConfiguration.EnvironmentType != EnvironmentType.PA;

            BackgroundColor = ZalvarenColors.GreyColor;
            Padding = new Thickness(0);
            // Shared height of the background boxes and the middle divider; the AutoSize heights
            // below take it from each box's HeightRequest.
            var buttonHeight = 48f;
            // Each recognizer is shared by the background box, label and image of one side, so a
            // tap anywhere on that half runs the same command.
            var rightButtonClickEvent = new TapGestureRecognizer() { Command = viewModel.RightCommand };
            var leftButtonClickEvent = new TapGestureRecognizer() { Command = viewModel.LeftCommand };

            // stretch lb
            var stretchLb = new BoxView()
            {
                BindingContext = viewModel,
                BackgroundColor = Color.FromRgb(230, 230, 230),
                HeightRequest = buttonHeight,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            AbsoluteLayout.SetLayoutFlags(stretchLb, layoutFlags);
            AbsoluteLayout.SetLayoutBounds(stretchLb, new Rectangle(0, .5, .5, AbsoluteLayout.AutoSize));
            stretchLb.GestureRecognizers.Add(leftButtonClickEvent);
            // The left half's opacity follows LeftIsActive through the state converter, so its
            // look can change while it keeps its place in the layout.
            stretchLb.SetBinding(VisualElement.OpacityProperty, "LeftIsActive", BindingMode.OneWay, stateValueConverter);
            // Children added later draw on top, so background boxes go in first, then borders and
            // divider, and the content stacks last.
            Children.Add(stretchLb);

            // border lb
            var bordeLb = new BoxView
            {
                BackgroundColor = Color.FromRgb(206, 206, 206),
                HeightRequest = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            AbsoluteLayout.SetLayoutFlags(bordeLb, layoutFlags);
            // A Y of 0 puts this 3-unit line along the top edge of the left half, drawn above the
            // background box.
            AbsoluteLayout.SetLayoutBounds(bordeLb, new Rectangle(0, 0, .5, AbsoluteLayout.AutoSize));
            Children.Add(bordeLb);


            // stretch rb
            var stretchRb = new BoxView()
            {
                BindingContext = viewModel,
                BackgroundColor = Color.FromRgb(230, 230, 230),
                HeightRequest = buttonHeight,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            AbsoluteLayout.SetLayoutFlags(stretchRb, layoutFlags);
            AbsoluteLayout.SetLayoutBounds(stretchRb, new Rectangle(1, .5, .5, AbsoluteLayout.AutoSize));
            stretchRb.GestureRecognizers.Add(rightButtonClickEvent);
            stretchRb.SetBinding(VisualElement.OpacityProperty, "RightIsActive", BindingMode.OneWay, stateValueConverter);
            Children.Add(stretchRb);

            // border rb
            var bordeRb = new BoxView
            {
                BackgroundColor = Color.FromRgb(206, 206, 206),
                HeightRequest = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(bordeRb, layoutFlags);
            AbsoluteLayout.SetLayoutBounds(bordeRb, new Rectangle(1, 0, .5, AbsoluteLayout.AutoSize));
            Children.Add(bordeRb);

            var bordeM = new BoxView
            {
                BackgroundColor = Color.FromRgb(220, 220, 220), // grey color
                HeightRequest = buttonHeight,
                WidthRequest = 2
            };
            // Only the position is proportional here, so the divider keeps an absolute 2 by 48
            // size and sits centred in the bar.
            AbsoluteLayout.SetLayoutFlags(bordeM, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(bordeM, new Rectangle(.5, .5, 2, buttonHeight));
            Children.Add(bordeM);

            // Non-PA environments use the company colour; in PA, iOS gets blue and other platforms
            // the parametrization text colour.
            var leftButtonLabel = new Label
            {
                BindingContext = viewModel,
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = isPlicsSL == true ? ZalvarenColors.CompanyColor : Device.RuntimePlatform == Device.iOS ? ZalvarenColors.Blue : ZalvarenColors.ParametrizationTextColor
            };
            leftButtonLabel.SetBinding(Label.TextProperty, "LeftLabel", BindingMode.Default);
            // The label, the image and their stack all follow LeftImageIsVisible, so the left
            // content shows or hides as one unit.
            leftButtonLabel.SetBinding(Label.IsVisibleProperty, "LeftImageIsVisible", BindingMode.Default);
            leftButtonLabel.GestureRecognizers.Add(leftButtonClickEvent);

            // The image source is read once from the view model when the bar is built and is not
            // bound, so later changes in the view model do not reach it.
            var leftButtonImage = new Image
            {
                BindingContext = viewModel,
                Source = viewModel.GetLeftImageSource(),
                WidthRequest = 28
            };
            leftButtonImage.SetBinding(Image.IsVisibleProperty, "LeftImageIsVisible", BindingMode.Default);
            leftButtonImage.GestureRecognizers.Add(leftButtonClickEvent);

            // The left stack puts the image before the text, while the right stack puts the text
            // before the image, mirroring the two sides.
            var leftContentStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    leftButtonImage,
                    leftButtonLabel
                }
            };
            leftContentStack.SetBinding(Label.IsVisibleProperty, "LeftImageIsVisible", BindingMode.Default);
            Children.Add(leftContentStack);
            AbsoluteLayout.SetLayoutFlags(leftContentStack, layoutFlags);
            AbsoluteLayout.SetLayoutBounds(leftContentStack, new Rectangle(0, .5, .5, AbsoluteLayout.AutoSize));

            var rightButtonLabel = new Label
            {
                BindingContext = viewModel,
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = isPlicsSL == true ? ZalvarenColors.CompanyColor : Device.RuntimePlatform == Device.iOS ? ZalvarenColors.Blue : ZalvarenColors.ParametrizationTextColor
            };
            rightButtonLabel.SetBinding(Label.TextProperty, "RightLabel", BindingMode.Default);
            // The right text and image change opacity through RightButtonIsEnabled and the enabled
            // converter, whereas the right background box follows RightIsActive.
            rightButtonLabel.SetBinding(VisualElement.OpacityProperty, "RightButtonIsEnabled", BindingMode.OneWay, enabledValueConverter);
            rightButtonLabel.GestureRecognizers.Add(rightButtonClickEvent);

            var rightButtonImage = new Image
            {
                BindingContext = viewModel,
                Source = viewModel.GetRightImageSource(),
                WidthRequest = 28
            };
            // Only the right image has a visibility binding, so the right text stays shown when
            // the image is hidden.
            rightButtonImage.SetBinding(Image.IsVisibleProperty, "RightImageIsVisible", BindingMode.Default);
            rightButtonImage.SetBinding(VisualElement.OpacityProperty, "RightButtonIsEnabled", BindingMode.OneWay, enabledValueConverter);
            rightButtonImage.GestureRecognizers.Add(rightButtonClickEvent);

            var rightContentStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    rightButtonLabel,
                    rightButtonImage
                }
            };

            // Added last, the right content stack lies above the right background box and border.
            Children.Add(rightContentStack);
            AbsoluteLayout.SetLayoutFlags(rightContentStack, layoutFlags);
            AbsoluteLayout.SetLayoutBounds(rightContentStack, new Rectangle(1, .5, .5, AbsoluteLayout.AutoSize));
            #endregion
        }
    }
}
