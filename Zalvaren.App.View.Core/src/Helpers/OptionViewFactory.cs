/*
 * Builds Xamarin.Forms views for selectable options, each pairing a radio-style glyph label with a
 * name label and, when InfoText is present, a smaller info line beneath it. CreateOption lays out
 * one option as a horizontal row; CreateOptions places many options in a two-column grid and skips
 * invisible ones. Both methods bind the glyph label's Text one-way to OptionData.IsSelected
 * through a glyph converter, and they tie taps to the option's SelectCommand. The static font-size
 * fields are read each time a view is built.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Helpers
{
    public static class OptionViewFactory
    {
        /// <summary>
        /// Shared default converter, used whenever the caller passes no converter of its own.
        /// </summary>
        private static OptionGlyphConverter _optionConverter = new OptionGlyphConverter();

        /// <summary>
        /// Read when a label is created, so changing these affects only views built afterwards.
        /// </summary>
        public static double ParameterNameFontSize = 16;
        public static double SmallTextFontSize = 14;

        /// <summary>
        /// Returns a horizontal StackLayout holding the glyph label and then the text, with taps
        /// anywhere on the row running option.SelectCommand.
        /// </summary>
        public static Xamarin.Forms.View CreateOption(OptionData option, OptionGlyphConverter optionConverter = null)
        {

            var optionSelectGestureRecognizer = new TapGestureRecognizer()
            {
                Command = option.SelectCommand
            };

            var parameterNameLabel = new Label()
            {
                Text = option.LabelText,
                FontSize = ParameterNameFontSize,
                VerticalOptions = LayoutOptions.Center
            };

            var parameterInfoLabel = new Label()
            {
                Text = option.InfoText,
                FontSize = SmallTextFontSize,
            };

            var optionSelectLabel = new Label()
            {
                BindingContext = option,
                Style = ZalvarenImageStyles.GlyphRadioButtonStyle
            };

            // One-way binding, so the glyph follows IsSelected but never writes back to the
            // option.
            optionSelectLabel.SetBinding(Label.TextProperty, nameof(OptionData.IsSelected), BindingMode.OneWay, optionConverter ?? _optionConverter);

            var optionStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 8, 0, 8)
            };

            optionStackLayout.Children.Add(optionSelectLabel);

            // With no info text the name label sits directly in the row; otherwise name and info
            // are stacked vertically with no spacing and 4 units of top padding.
            if (string.IsNullOrEmpty(option.InfoText))
            {
                optionStackLayout.Children.Add(parameterNameLabel);
            }
            else
            {
                optionStackLayout.Children.Add(new StackLayout()
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(0, 4, 0, 0),
                    Children =
                    {
                        parameterNameLabel,
                        parameterInfoLabel
                    }
                });
            }

            // The recognizer sits on the whole row, so tapping either the glyph or the text
            // selects the option.
            optionStackLayout.GestureRecognizers.Add(optionSelectGestureRecognizer);

            if (!option.IsEnabled)
            {
                // Disabled options are dimmed by lowering the row's opacity.
                optionStackLayout.Opacity = 0.25;
            }

            return optionStackLayout;
        }

        /// <summary>
        /// Lays out every visible option as one grid row, with the glyph in a fixed 30-unit column
        /// and the text in a star column that takes the remaining width.
        /// </summary>
        public static Xamarin.Forms.View CreateOptions(OptionData[] options, OptionGlyphConverter optionConverter = null)
        {
            var optionGrid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition() { Width = new GridLength(30)},
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star)}
                },
                Margin = new Thickness(0, 8, 0, 8)
            };

            // Kept apart from i because hidden options take no row; for options visible, hidden,
            // visible, i reaches 2 while only rows 0 and 1 are used.
            var row = 0;

            for (int i = 0; i < options.Length; i++)
            {
                if (options[i].IsVisible == false)
                {
                    continue;
                }

                optionGrid.RowDefinitions.Add(new RowDefinition());

                // This one recognizer is attached to both the glyph label and the text layout, so
                // tapping either cell runs the same command.
                var optionSelectGestureRecognizer = new TapGestureRecognizer()
                {
                    Command = options[i].SelectCommand
                };

                var optionSelectLabel = new Label()
                {
                    BindingContext = options[i],
                    HorizontalOptions = LayoutOptions.Start,
                    Style = ZalvarenImageStyles.GlyphRadioButtonStyle
                };

                optionSelectLabel.SetBinding(Label.TextProperty, nameof(OptionData.IsSelected), BindingMode.OneWay, optionConverter ?? _optionConverter);

                optionSelectLabel.GestureRecognizers.Add(optionSelectGestureRecognizer);

                if (!options[i].IsEnabled)
                {
                    // The glyph and the text are separate grid children, so each is dimmed on its
                    // own.
                    optionSelectLabel.Opacity = 0.25;
                }

                optionGrid.Children.Add(optionSelectLabel, 0, row);

                var parameterNameLabel = new Label()
                {
                    Text = options[i].LabelText,
                    FontSize = ParameterNameFontSize,
                    VerticalOptions = LayoutOptions.Center
                };

                var parameterInfoLabel = new Label()
                {
                    Text = options[i].InfoText,
                    FontSize = SmallTextFontSize,
                };

               
                var optionStackLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 8, 0, 8)
                };

                if (string.IsNullOrEmpty(options[i].InfoText))
                {
                    optionStackLayout.Children.Add(parameterNameLabel);
                }
                else
                {
                    optionStackLayout.Children.Add(new StackLayout()
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Vertical,
                        Padding = new Thickness(0, 4, 0, 0),
                        Children =
                        {
                            parameterNameLabel,
                            parameterInfoLabel
                        }
                    });
                }

                optionStackLayout.GestureRecognizers.Add(optionSelectGestureRecognizer);

                if (!options[i].IsEnabled)
                {
                    optionStackLayout.Opacity = 0.25;
                }

                // The post-increment places this option in the current row and moves on to the
                // next row only once both cells are filled.
                optionGrid.Children.Add(optionStackLayout, 1, row++);
            }

            return optionGrid;
        }
    }

}
