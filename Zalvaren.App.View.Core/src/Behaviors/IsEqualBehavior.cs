/*
 * Validates that an entry's text matches the text of a second entry. On attach it listens to both
 * entries, so typing in either one re-runs the comparison. Each change publishes the result
 * through the read-only IsValid property, recolours the attached entry, and swaps the status image
 * once the attached entry has held some text.
 */
using System;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Behaviors
{
    public class IsEqualBehavior : Behavior<Entry>, IZalvarenBehavior
    {
        public static readonly BindableProperty OtherEntryProperty =
            BindableProperty.Create("OtherEntry", typeof(Entry), typeof(IsEqualBehavior), new Entry(), BindingMode.OneWay);

        public static readonly BindableProperty StatusImageProperty =
            BindableProperty.Create("StatusImage", typeof(Image), typeof(MinLengthBehavior), null, BindingMode.OneWay);

        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(MinLengthBehavior), false, BindingMode.OneWayToSource);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        private bool ShouldShowStatusImage { get; set; }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        } 

        public Entry OtherEntry
        {
            get { return (Entry)GetValue(OtherEntryProperty); }
            set { SetValue(OtherEntryProperty, value); }
        }

        public Image StatusImage
        {
            get { return (Image)GetValue(StatusImageProperty); }
            set { SetValue(StatusImageProperty, value); }
        }

        private Entry CurrentEntry { get; set; }

        public bool IsBehaviorValid()
        {
            // Case-sensitive ordinal comparison: null text in the attached entry gives false,
            // while null in the other entry is treated as empty, so "abc" against "abc" is true
            // and a null attached text against a null other text is false.
            return ((CurrentEntry.Text?.Equals(OtherEntry.Text ?? "")) ?? false);
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            CurrentEntry = bindable;
            bindable.TextChanged += HandleTextChanged;
            // OtherEntry is read only here, so it must be assigned before the behavior is
            // attached; an entry assigned later is never listened to.
            if (OtherEntry != null)
            {
                OtherEntry.TextChanged += HandleTextChanged;
            }
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Latches true after the attached entry first holds at least one character and never
            // resets, so the image keeps updating even after the text is cleared.
            if (!ShouldShowStatusImage)
            {
                if (CurrentEntry.Text?.Length >= 1)
                    ShouldShowStatusImage = true;
            }

            IsValid = IsBehaviorValid();
            CurrentEntry.TextColor = IsValid ? ZalvarenColors.DefaultColor : ZalvarenColors.ErrorColor;

            if (StatusImage != null && ShouldShowStatusImage)
            {
                var validImage = ImageSource.FromResource("Zalvaren.App.View.Core.Images.BehaviorStateValid.png");
                var invalidImage = ImageSource.FromResource("Zalvaren.App.View.Core.Images.BehaviorStateInvalid.png");
                StatusImage.Source = IsValid ? validImage : invalidImage;
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
            if (OtherEntry != null)
            {
                OtherEntry.TextChanged -= HandleTextChanged;
            }
        }
    }
}
