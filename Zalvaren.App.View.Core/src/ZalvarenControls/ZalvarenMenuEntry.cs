using System.Windows.Input;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    /// <summary>
    ///     A Zalvaren menu entry containing an icon, a header-text and a subtext.<br />
    ///     <br />
    ///     Normalerweise wird im MainMenu jede MenuEntry ein Icon bestitzen, es kann jedoch auch keins geenn.<br />
    ///     In dem Fall kann die MenuEntry heißen indem der Parameter glyphCode = "".<br />
    ///     Wird im MenuPopUp eine MenuEntry mit Icon verwendet, die dieselbe Farbe besitzt wie das PopUp-Menü, sollte der Hintergrund
    ///     geändert werden, z.B. durch den Aufruf von MenuEntryObject.BackgroundColor = Color.FromHex("#ffffff").
    ///     <br />
    ///     Bei einer MenuEntry ohne Icon gehen alle Styles auf das Label zurück, in der Regel wird ein grauer Hintergrund solcher
    ///     MenuEntrys vorausgesetzt. Daher sollte dann das Padding der MenuEntry, und ggf. auch die Hintergrundfarbe der
    ///     MenuEntry angepasst werden, z.B. um den Text mittig auszurichten.
    /// </summary>
    public class ZalvarenMenuEntry : StackLayout
    {
        private Label _glyphIcon;
        private Label _headerLabel;
        private Label _infoLabel;

        /// <summary>
        /// Parameters are used as given: an empty glyphCode leaves the icon label in place, it
        /// simply shows no text. tapCommand is attached to the whole row, so taps on any child
        /// label reach it.
        /// </summary>
        public ZalvarenMenuEntry(string glyphCode, Color glyphColor, string header, string info, ICommand tapCommand, bool isVisible = true)
        {
            BackgroundColor = ZalvarenColors.CellBackgroundColor;
            Padding = new Thickness(10);
            Orientation = StackOrientation.Horizontal;

            // Icon
            _glyphIcon = new Label
            {
                Text = glyphCode,
                TextColor = glyphColor,
                FontSize = 38,
                MinimumWidthRequest = 38,
                Style = ZalvarenImageStyles.GlyphStyle,
                Triggers =
                {
                    new Trigger(typeof(Label))
                    {
                        // Disabled icons keep their hue at 30 percent of its alpha, e.g. an alpha
                        // of 1.0 becomes 0.3.
                        Property = IsEnabledProperty,
                        Value = false,
                        Setters =
                        {
                            new Setter {Property = Label.TextColorProperty, Value = glyphColor.MultiplyAlpha(0.3)}
                        }
                    }
                }
            };

            Children.Add(_glyphIcon);

            _headerLabel = new Label
            {
                Text = header,
                Style = ZalvarenLabelStyles.TableCellBoldStyle,
                Triggers =
                {
                    new Trigger(typeof(Label))
                    {
                        Property = IsEnabledProperty,
                        Value = false,
                        Setters =
                        {
                            new Setter {Property = Label.TextColorProperty, Value = ZalvarenColors.TextDarkColor.MultiplyAlpha(0.3)}
                        }
                    }
                }
            };

            _infoLabel = new Label
            {
                Text = info,
                Style = ZalvarenLabelStyles.TableCellDetailStyle,
                Triggers =
                {
                    new Trigger(typeof(Label))
                    {
                        Property = IsEnabledProperty,
                        Value = false,
                        Setters =
                        {
                            new Setter {Property = Label.TextColorProperty, Value = ZalvarenColors.TextGreyColor.MultiplyAlpha(0.3)}
                        }
                    }
                }
            };

            // This inner stack expands to fill the row, pushing the arrow to the right edge; the
            // 10 left padding separates text from the icon.
            Children.Add(new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness
                {
                    Left = 10
                },
                Children =
                {
                    _headerLabel,
                    _infoLabel
                }
            });

            Children.Add(new DisclosureIndicatorLabel());

            // Visibility is set last, after all children are added, so a hidden row is built
            // complete and can be shown later.
            IsVisible = isVisible;

            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = tapCommand
            });
        }

        /// <summary>
        ///     Setzen der Farbe des Icons einer MenuEntry mit Icon.
        ///     Zer MenuEntry muss bereits bei Instanzierung ein Icon übergeben werden.
        /// </summary>
        /// <param name="color">Icon-Farbe.</param>
        public void SetIconColor(Color color)
        {
            _glyphIcon.TextColor = color;
        }

        /// <summary>
        /// Triggers on child labels watch each label's own IsEnabled, which is not inherited from
        /// this layout here, so the row's value is copied to all three labels.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            if (propertyName == IsEnabledProperty.PropertyName)
            {
                // After SetIconColor the enabled colour stays the new one, while the disabled
                // trigger still uses the faded colour derived from the constructor's glyphColor.
                _glyphIcon.IsEnabled = IsEnabled;
                _headerLabel.IsEnabled = IsEnabled;
                _infoLabel.IsEnabled = IsEnabled;
            }

            // The base call comes after the copy, so listeners of this property see the labels
            // already updated.
            base.OnPropertyChanged(propertyName);
        }
    }
}
