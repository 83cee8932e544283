/*
 * Marks an entry valid when its text length lies within MinLength and MaxLength inclusive. The
 * attached entry is stored on attach so that IsBehaviorValid can read its text directly. Each text
 * change recomputes validity, publishes it through the read-only IsValid property and recolours
 * the entry. Once the entry has held text, the optional status image also switches between its
 * valid and invalid pictures.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Behaviors
{
    public class MinMaxLengthBehavior : Behavior<Entry>, IZalvarenBehavior
    {
        public static readonly BindableProperty MinLengthProperty =
            BindableProperty.Create("MinLength", typeof(int), typeof(MinLengthBehavior), 0, BindingMode.OneWay);

        /// <summary>
        /// Defaults to 0 like MinLength, so unless it is set only empty text passes the range
        /// check.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create("MaxLength", typeof(int), typeof(MinLengthBehavior), 0, BindingMode.OneWay);

        public static readonly BindableProperty StatusImageProperty =
            BindableProperty.Create("StatusImage", typeof(Image), typeof(MinLengthBehavior), null, BindingMode.OneWay);

        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(MinLengthBehavior), false, BindingMode.OneWayToSource);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        /// <summary>
        /// Holds back the status image until the user has typed something, so an untouched field
        /// shows no error mark.
        /// </summary>
        private bool ShouldShowStatusImage { get; set; }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        public int MinLength
        {
            get { return (int)GetValue(MinLengthProperty); }
            set { SetValue(MinLengthProperty, value); }
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public Image StatusImage
        {
            get { return (Image)GetValue(StatusImageProperty); }
            set { SetValue(StatusImageProperty, value); }
        }

        /// <summary>
        /// Set in OnAttachedTo; IsBehaviorValid dereferences it, so it can only be called after the
        /// behavior is attached.
        /// </summary>
        public Entry CurrentEntry { get; set; }

        public bool IsBehaviorValid()
        {
            int numChars = 0;
            if (CurrentEntry.Text != null)
            {
                numChars = CurrentEntry.Text.Length;
            }
            // Both bounds are inclusive: with MinLength 2 and MaxLength 5, "ab" (2) and "abcde"
            // (5) pass, while "a" (1) and "abcdef" (6) fail.
            return numChars >= MinLength && !(numChars > MaxLength);
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            CurrentEntry = bindable;
            bindable.TextChanged += HandleTextChanged;
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!ShouldShowStatusImage)
            {
                // Becomes true on the first non-empty text and stays true afterwards, even if the
                // entry is later emptied.
                if (CurrentEntry.Text?.Length >= 1)
                    ShouldShowStatusImage = true;
            }
            
            IsValid = IsBehaviorValid();
            ((Entry)sender).TextColor = IsValid ? ZalvarenColors.DefaultColor : ZalvarenColors.ErrorColor;

            if (StatusImage != null && ShouldShowStatusImage)
            {
                // Both sources are built on every change, and only the one matching IsValid is
                // assigned.
                var validImage = ImageSource.FromResource("Zalvaren.App.View.Core.Images.BehaviorStateValid.png");
                var invalidImage = ImageSource.FromResource("Zalvaren.App.View.Core.Images.BehaviorStateInvalid.png");
                StatusImage.Source = IsValid ? validImage : invalidImage;
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
