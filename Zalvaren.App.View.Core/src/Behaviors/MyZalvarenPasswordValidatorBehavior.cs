/*
 * Validates password text typed into an Entry and shows the result. Attaching stores the Entry and
 * subscribes to its TextChanged event. Each change re-runs the password check, writes the
 * read-only IsValid property and recolors the text. Once text has appeared, it also swaps the
 * source of the optional StatusImage between a valid and an invalid icon. IsBehaviorValid runs the
 * same check on the stored Entry for other callers.
 */
using System.Text.RegularExpressions;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;


namespace Zalvaren.App.View.Core.Behaviors
{
    public class MyZalvarenPasswordValidatorBehavior : Behavior<Entry>, IZalvarenBehavior
    {
        public static readonly BindableProperty StatusImageProperty = BindableProperty.Create(
                                 "StatusImage",
                                 typeof(Image), typeof(MinLengthBehavior));

        /// <summary>
        /// Only this class holds the key, so IsValid can be set internally while bindings see it as
        /// read-only, with a default of false.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey =
        BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(NumericValidationBehavior),
                                        false);

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        /// <summary>
        /// Latches true the first time the Entry has text and is never reset, so the icon stays
        /// hidden only until the user first types.
        /// </summary>
        private bool ShouldShowStatusImage { get; set; }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        public Image StatusImage
        {
            get { return (Image)GetValue(StatusImageProperty); }
            set { SetValue(StatusImageProperty, value); }
        }

        public Entry CurrentEntry { get; set; }

        /// <summary>
        /// Requires OnAttachedTo to have run first, because CurrentEntry is null before that and
        /// reading its Text would throw.
        /// </summary>
        public bool IsBehaviorValid()
        {
            return IsMyZalvarenPasswordValid(CurrentEntry.Text);
        }

        private static bool IsMyZalvarenPasswordValid(string password)
        {

            var input = password;

            //The password must fulfil at least three of these four conditions:
            //1. At least one upper case English letter
            //2. At least one lower case English letter
            //3. At least one digit
            //4. At least one special character

            // Zu kurz
            if (string.IsNullOrWhiteSpace(input) || input.Length < 8)
            {
                return false;
            }

            Regex hasNumber = new Regex(@"[0-9]+");
            Regex hasUpperChar = new Regex(@"[A-Z]+");
            Regex hasLowerChar = new Regex(@"[a-z]+");
            Regex hasSpecialChar = new Regex(@"[!@#$%^&*()_+=\[{\]};:<>|./?,-]");

            // Each class adds one however often it appears, so "Password1" scores lower, upper and
            // digit for 3 and passes, while "password1" scores 2 and fails.
            int conditionsFulfilled = 0;
            if (hasLowerChar.IsMatch(input))
            {
                conditionsFulfilled++;
            }

            if (hasUpperChar.IsMatch(input))
            {
                conditionsFulfilled++;
            }
            if (hasNumber.IsMatch(input))
            {
                conditionsFulfilled++;
            }
            if (hasSpecialChar.IsMatch(input))
            {
                conditionsFulfilled++;
            }

            return conditionsFulfilled >= 3;


        }

        protected override void OnAttachedTo(Entry bindable)
        {
            this.CurrentEntry = bindable;
            bindable.TextChanged += HandleTextChanged;

        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.ShouldShowStatusImage)
            {
                if (CurrentEntry.Text?.Length >= 1)
                {
                    ShouldShowStatusImage = true;
                }
            }
            // The text color is updated on every change, even before the icon is shown, so a short
            // entry is colored as an error right away.
            IsValid = this.IsBehaviorValid();

            ((Entry)sender).TextColor = IsValid ? ZalvarenColors.DefaultColor : ZalvarenColors.ErrorColor;

            // Without a bound StatusImage, only the text color signals the result.
            if (StatusImage != null && this.ShouldShowStatusImage)
            {
                var imgValidate = ImageSource.FromResource("Zalvaren.App.View.Core.Images.BehaviorStateValid.png");
                var imgInvalidate = ImageSource.FromResource("Zalvaren.App.View.Core.Images.BehaviorStateInvalid.png");
                StatusImage.Source = IsValid ? imgValidate : imgInvalidate;
            }

        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
