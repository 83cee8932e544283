/*
 * Builds a two-button wizard footer in code: a back control on the left half and a next control on
 * the right half, split by a narrow center box. Each half is a background box, a thin top strip
 * and a horizontal stack holding a text label and an icon glyph. Bound views use the supplied view
 * model as binding context, so their opacity, enablement, visibility and text follow its
 * Left/Right IsActive, ImageIsVisible and Label properties. Nothing is built until Initialize
 * runs, either from the view-model constructor or through a later explicit call.
 */
using Xamarin.Forms;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.View.Core.Styles;

namespace Zalvaren.App.View.Core.Helpers
{
    public class WizardButtons : AbsoluteLayout
    {
        /// <summary>
        /// Kept so the right tap command reads RightIsActive at tap time and not at build time.
        /// </summary>
        private IWizardButtonsViewModel _viewModel;
        /// <summary>
        /// Leaves the layout empty. Initialize must be called afterwards, and only once, because
        /// every call appends a fresh set of children.
        /// </summary>
        public WizardButtons()
        {
        }

        public WizardButtons(IWizardButtonsViewModel viewModel)
        {
            Initialize(viewModel);
        }

        public void Initialize(IWizardButtonsViewModel viewModel)
        {
            _viewModel = viewModel;

            StateValueConverter converter = new StateValueConverter();
            // Position and width are fractions of the layout while height stays absolute: X 0 pins
            // a child to the left edge, X 1 to the right edge, Y 0.5 centers it vertically, and
            // width 0.5 takes half the layout.
            AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional;

            // One trigger instance is added to all four labels. While a label's IsEnabled is
            // false, through the LeftIsActive or RightIsActive bindings, its text turns light
            // grey, and its normal color returns when it is enabled again.
            Trigger disabledTrigger = new Trigger(typeof(Label))
            {
                Property = IsEnabledProperty,
                Value = false,
                Setters =
                        {
                            new Setter
                            {
                                Property = Label.TextColorProperty,
                                Value = ZalvarenColors.TextLightGreyColor
                            }
                        }
            };

            // Read once from the IoC container at build time. An IAppConfiguration must therefore
            // be registered before Initialize, and later environment changes do not recolor the
            // labels.
            var isDefaultEnvironment = Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.EnvironmentType == EnvironmentType.Default;

            BackgroundColor = ZalvarenColors.GreyColor;
            Padding = 0;

            var buttonHeight = 48f;

            // The right command runs only while RightIsActive is true, checked on each tap. An
            // inactive next button therefore ignores taps even though its box and labels still
            // carry this recognizer.
            var rightTapRecognizer = new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    if (_viewModel.RightIsActive)
                        _viewModel.RightCommand.Execute(null);
                })
            };

            // The left side binds LeftCommand directly with no LeftIsActive check, so whether a
            // tap does anything while the left side is inactive depends on the command itself.
            var leftTapRecognizer = new TapGestureRecognizer
            {
                Command = _viewModel.LeftCommand
            };

            // Background of the left half, 48 units high; its opacity follows LeftIsActive through
            // StateValueConverter.
            var leftButtonBottom = new BoxView
            {
                BindingContext = _viewModel,
                BackgroundColor = ZalvarenColors.WizardButtonBackgroundColor,
                HeightRequest = buttonHeight,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            AbsoluteLayout.SetLayoutFlags(leftButtonBottom, flags);
            // Left edge, vertically centered, half the width, with the height taken from
            // HeightRequest through AutoSize.
            AbsoluteLayout.SetLayoutBounds(leftButtonBottom, new Rectangle(0, 0.5, 0.5, AbsoluteLayout.AutoSize));
            leftButtonBottom.GestureRecognizers.Add(leftTapRecognizer);
            leftButtonBottom.SetBinding(OpacityProperty, "LeftIsActive", BindingMode.OneWay, converter);
            Children.Add(leftButtonBottom);

            // A 3-unit strip along the top edge (Y 0) of the left half.
            var leftButtonTop = new BoxView
            {
                BackgroundColor = ZalvarenColors.WizardButtonTopColor,
                HeightRequest = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            AbsoluteLayout.SetLayoutFlags(leftButtonTop, flags);
            AbsoluteLayout.SetLayoutBounds(leftButtonTop, new Rectangle(0, 0, 0.5, AbsoluteLayout.AutoSize));
            Children.Add(leftButtonTop);

            var rightButtonBottom = new BoxView
            {
                BindingContext = _viewModel,
                BackgroundColor = ZalvarenColors.WizardButtonBackgroundColor,
                HeightRequest = buttonHeight,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            AbsoluteLayout.SetLayoutFlags(rightButtonBottom, flags);
            AbsoluteLayout.SetLayoutBounds(rightButtonBottom, new Rectangle(1, 0.5, 0.5, AbsoluteLayout.AutoSize));
            rightButtonBottom.GestureRecognizers.Add(rightTapRecognizer);
            rightButtonBottom.SetBinding(OpacityProperty, "RightIsActive", BindingMode.OneWay, converter);
            Children.Add(rightButtonBottom);

            var rightButtonTop = new BoxView
            {
                BackgroundColor = ZalvarenColors.WizardButtonTopColor,
                HeightRequest = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            AbsoluteLayout.SetLayoutFlags(rightButtonTop, flags);
            AbsoluteLayout.SetLayoutBounds(rightButtonTop, new Rectangle(1, 0, 0.5, AbsoluteLayout.AutoSize));
            Children.Add(rightButtonTop);

            // Only X and Y are proportional, so the 2 by 48 size is absolute, and this divider
            // sits centered between the halves at a fixed width.
            var space = new BoxView
            {
                BackgroundColor = ZalvarenColors.WizardCenterSpaceColor,
                HeightRequest = buttonHeight,
                WidthRequest = 2
            };

            AbsoluteLayout.SetLayoutFlags(space, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
            AbsoluteLayout.SetLayoutBounds(space, new Rectangle(.5, 0.5, 2, buttonHeight));
            Children.Add(space);

            // Text color: blue on iOS and black on other platforms in the default environment, and
            // the company color in any other environment. The same choice repeats for all four
            // labels.
            var left = new Label
            {
                BindingContext = _viewModel,
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = isDefaultEnvironment ? Device.RuntimePlatform == "iOS" ?
                                                            ZalvarenColors.TextBlueColor :
                                                            ZalvarenColors.TextBlackColor :
                                                            ZalvarenColors.CompanyColor

            };
            left.Triggers.Add(disabledTrigger);
            left.SetBinding(Label.TextProperty, "LeftLabel");
            // The left text shares LeftImageIsVisible with its glyph, so the whole back control
            // hides together; on the right, only the glyph has a visibility binding.
            left.SetBinding(IsVisibleProperty, "LeftImageIsVisible");
            left.SetBinding(IsEnabledProperty, "LeftIsActive");
            // Each label also carries its half's recognizer, so taps on the text or glyph act like
            // taps on the box beneath.
            left.GestureRecognizers.Add(leftTapRecognizer);


            var leftLabelImage = new Label
            {
                BindingContext = _viewModel,
                Text = JalvaVioIcon.Back,
                FontSize = 18,
                TextColor = isDefaultEnvironment ? Device.RuntimePlatform == "iOS" ?
                                                            ZalvarenColors.TextBlueColor :
                                                            ZalvarenColors.TextBlackColor :
                                                            ZalvarenColors.CompanyColor,
                VerticalTextAlignment = TextAlignment.Center,
                Style = ZalvarenImageStyles.GlyphStyle
            };
            leftLabelImage.Triggers.Add(disabledTrigger);
            leftLabelImage.SetBinding(IsVisibleProperty, "LeftImageIsVisible");
            leftLabelImage.SetBinding(IsEnabledProperty, "LeftIsActive");
            leftLabelImage.GestureRecognizers.Add(leftTapRecognizer);

            // Glyph before text on the left, while the right stack puts text before glyph, so both
            // arrows sit on the outer sides.
            var leftstackLayout = new StackLayout
            {
                BindingContext = _viewModel,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    leftLabelImage,
                    left
                }
            };

            leftstackLayout.SetBinding(IsVisibleProperty, "LeftImageIsVisible");
            leftstackLayout.SetBinding(IsEnabledProperty, "LeftIsActive");

            // Stacks are added after the boxes so they are drawn above them.
            Children.Add(leftstackLayout);
            AbsoluteLayout.SetLayoutFlags(leftstackLayout, flags);
            AbsoluteLayout.SetLayoutBounds(leftstackLayout, new Rectangle(0, 0.5, 0.5, AbsoluteLayout.AutoSize));


            var right = new Label
            {
                BindingContext = _viewModel,
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = isDefaultEnvironment ? Device.RuntimePlatform == "iOS" ?
                                                            ZalvarenColors.TextBlueColor :
                                                            ZalvarenColors.TextBlackColor :
                                                            ZalvarenColors.CompanyColor,
            };
            right.Triggers.Add(disabledTrigger);
            right.SetBinding(Label.TextProperty, "RightLabel");
            right.SetBinding(IsEnabledProperty, "RightIsActive");
            right.GestureRecognizers.Add(rightTapRecognizer);

            var rightLabelImage = new Label
            {
                BindingContext = _viewModel,
                Text = JalvaVioIcon.Next,
                FontSize = 18,
                TextColor = isDefaultEnvironment ? Device.RuntimePlatform == "iOS" ?
                                                            ZalvarenColors.TextBlueColor :
                                                            ZalvarenColors.TextBlackColor :
                                                            ZalvarenColors.CompanyColor,
                VerticalTextAlignment = TextAlignment.Center,
                Style = ZalvarenImageStyles.GlyphStyle
            };
            rightLabelImage.Triggers.Add(disabledTrigger);
            rightLabelImage.SetBinding(IsVisibleProperty, "RightImageIsVisible");
            rightLabelImage.SetBinding(IsEnabledProperty, "RightIsActive");
            rightLabelImage.GestureRecognizers.Add(rightTapRecognizer);

            // Centered in the right half. It has no IsVisible binding, so only the glyph inside
            // can be hidden.
            var rightStackLayout = new StackLayout
            {
                BindingContext = _viewModel,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = { right, rightLabelImage }
            };

            rightStackLayout.SetBinding(IsEnabledProperty, "RightIsActive");
            Children.Add(rightStackLayout);
            AbsoluteLayout.SetLayoutFlags(rightStackLayout, flags);
            AbsoluteLayout.SetLayoutBounds(rightStackLayout, new Rectangle(1, 0.5, 0.5, AbsoluteLayout.AutoSize));
        }

        private void RightButton_Clicked()
        {
            if (_viewModel.RightIsActive)
                _viewModel.RightCommand.Execute(null);
        }
    }
}
