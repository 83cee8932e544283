/*
 * Bordered multiline text field that keeps the bindable Text in step with an inner Editor in both
 * directions. Its measured size is clamped between InitialHeight and MaxHeight, and its width can
 * be capped at the first usable width constraint it receives.
 */
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Xamarin.Forms;
using Zalvaren.App.Core.Localization;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class ZalvarenCommentField : Frame
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ZalvarenCommentField), null, defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var field = (ZalvarenCommentField)bindable;
                // Comparing first stops the cycle of Editor.TextChanged setting Text, whose change
                // callback would otherwise write the same value back into the Editor.
                if (field._commentField.Text != (string)newValue)
                {
                    field._commentField.Text = (string)newValue;
                }
            });

        private ILocalizationManager _localizer;
        private Editor _commentField;

        /// <summary>
        /// NaN means no width has been captured yet; OnMeasure sets it at most once and nothing
        /// resets it.
        /// </summary>
        private double _initialWidth;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly BindableProperty InitialHeightProperty = BindableProperty.Create(nameof(InitialHeight), typeof(double), typeof(ZalvarenCommentField), 0.0, defaultBindingMode: BindingMode.OneWay);

        public double InitialHeight
        {
            get { return (double)GetValue(InitialHeightProperty); }
            set { SetValue(InitialHeightProperty, value); }
        }

        public static readonly BindableProperty MaxHeightProperty = BindableProperty.Create(nameof(MaxHeight), typeof(double), typeof(ZalvarenCommentField), 0.0, defaultBindingMode: BindingMode.OneWay);
        public double MaxHeight
        {
            get { return (double)GetValue(MaxHeightProperty); }
            set { SetValue(MaxHeightProperty, value); }
        }


        public static readonly BindableProperty KeepInitialWidthProperty = BindableProperty.Create(nameof(KeepInitialWidth), typeof(bool), typeof(ZalvarenCommentField), false, defaultBindingMode: BindingMode.OneWay);
        public bool KeepInitialWidth
        {
            get { return (bool)GetValue(KeepInitialWidthProperty); }
            set { SetValue(KeepInitialWidthProperty, value); }
        }

        public ZalvarenCommentField()
        {
            _initialWidth = double.NaN;

            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();

            // TextChanges auto-sizing lets the editor grow while the user types, so the height
            // limits in OnMeasure decide how tall the field gets.
            _commentField = new Editor
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutoSize = EditorAutoSizeOption.TextChanges,

                Placeholder = _localizer.GetRessource("devuser_sId_210107_135807")

            };

            _commentField.TextChanged += commentField_TextChanged;

            BorderColor = ZalvarenColors.LightGrayColor;
            HasShadow = false;
            Padding = new Thickness(0);

            Content = _commentField;
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var baseRequest = base.OnMeasure(widthConstraint, heightConstraint);
            var width = baseRequest.Request.Width;

            if(KeepInitialWidth)
            {
                // Only a finite, positive constraint is captured, so an unconstrained measure pass
                // (infinity) or zero leaves the field waiting for a real width.
                if(double.IsNaN(_initialWidth) && widthConstraint > 0 && !double.IsInfinity(widthConstraint))
                {
                    _initialWidth = widthConstraint;
                }

                if(!double.IsNaN(_initialWidth))
                {
                    // This only narrows the width: with 300 captured, a base request of 350
                    // becomes 300 and a request of 250 stays 250.
                    if(width > _initialWidth)
                    {
                        width = _initialWidth;
                    }
                }
            }

            var height = baseRequest.Request.Height;
            // InitialHeight is checked first, so when it exceeds MaxHeight the floor wins: with
            // 100 and 80, a base height of 90 becomes 100.
            if (height < InitialHeight)
            {
                height = InitialHeight;
            }
            else if (height > MaxHeight)
            {
                height = MaxHeight;
            }

            return new SizeRequest(new Size(width, height));
        }



        /// <summary>
        /// Pushes user edits into Text, and through its TwoWay default into any bound source.
        /// </summary>
        private void commentField_TextChanged(object sender, TextChangedEventArgs e)
        {
            Text = e.NewTextValue;
        }
    }
}
