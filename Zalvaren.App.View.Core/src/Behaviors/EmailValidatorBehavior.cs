/*
 * Validates an Entry's text as an email address on every text change. It publishes the outcome
 * through the read-only IsValid bindable property, recolors the entry's text and, once the user
 * has typed something, swaps an optional status image between valid and invalid pictures.
 * OnAttachedTo stores the entry and subscribes HandleTextChanged. IsBehaviorValid can also be
 * called directly, but CurrentEntry must be set first.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Zalvaren.App.View.Core.Styles;

namespace Zalvaren.App.View.Core.Behaviors
{
    public class EmailValidatorBehavior : Behavior<Entry>, IZalvarenBehavior
    {
        /// <summary>
        /// Matched case-insensitively with a 250 ms timeout in IsBehaviorValid; a match that runs
        /// longer throws RegexMatchTimeoutException instead of returning false.
        /// </summary>
        private const string EmailRegex = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
            @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

        public static readonly BindableProperty StatusImageProperty =
            BindableProperty.Create("StatusImage", typeof(Image), typeof(MinLengthBehavior));

        /// <summary>
        /// The key stays private so only this class can write IsValid; bindings see only the public
        /// IsValidProperty.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey =
            BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(NumericValidationBehavior), default(bool));

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        private bool ShouldShowStatusImage { get; set; }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            private set => SetValue(IsValidPropertyKey, value);
        }

        public Image StatusImage
        {
            get => (Image)GetValue(StatusImageProperty);
            set => SetValue(StatusImageProperty, value);
        }

        public Entry CurrentEntry
        {
            get;
            set;
        }

        /// <summary>
        /// Null text is tested as an empty string against the pattern, but the length check then
        /// fails, because a lifted comparison with a null length is false. Text longer than 255
        /// characters is rejected even if it matches.
        /// </summary>
        public bool IsBehaviorValid()
        {
            return Regex.IsMatch(CurrentEntry.Text ?? "", EmailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250))
                && CurrentEntry.Text?.Length <= 255;
        }

        /// <summary>
        /// Must run before any text change, since HandleTextChanged and IsBehaviorValid both read
        /// CurrentEntry.
        /// </summary>
        protected override void OnAttachedTo(Entry bindable)
        {
            CurrentEntry = bindable;
            bindable.TextChanged += HandleTextChanged;
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Latches true on the first non-empty text and is never reset, so the status image
            // keeps updating even after the entry is cleared again.
            if (!ShouldShowStatusImage && CurrentEntry.Text?.Length >= 1)
                ShouldShowStatusImage = true;

            IsValid = IsBehaviorValid();
            ((Entry)sender).TextColor = IsValid ? ZalvarenColors.DefaultColor : ZalvarenColors.ErrorColor;

            if (StatusImage != null && ShouldShowStatusImage)
            {
                ImageSource validImageSource = ImageSource.FromResource("Zalvaren.App.View.Core.Images.BehaviorStateValid.png");
                ImageSource invalidImageSource = ImageSource.FromResource("Zalvaren.App.View.Core.Images.BehaviorStateInvalid.png");

                StatusImage.Source = IsValid ? validImageSource : invalidImageSource;
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
