/*
 * Marks an entry valid when its text has at least MinLength characters. The result goes to the
 * read-only IsValid property, and the entry's text colour follows it on every text change.
 */
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Behaviors
{
    public class MinLengthBehavior : Behavior<Entry>, IZalvarenBehavior
    {
        public static readonly BindableProperty MinLengthProperty =
            BindableProperty.Create("MinLength", typeof(int), typeof(MinLengthBehavior), 0, BindingMode.OneWay);
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(MinLengthBehavior), false, BindingMode.OneWayToSource);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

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

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += bindable_TextChanged;
        }

        private void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null text counts as length zero; with the default MinLength of 0 any text, including
            // empty, is valid.
            IsValid = (e.NewTextValue ?? string.Empty).Length >= MinLength;
            ((Entry)sender).TextColor = IsValid ? ZalvarenColors.DefaultColor : ZalvarenColors.ErrorColor;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= bindable_TextChanged;
        }

        /// <summary>
        /// Returns the stored flag rather than recomputing, so it stays false until the first text
        /// change after attaching.
        /// </summary>
        public bool IsBehaviorValid() => IsValid;
    }
}
