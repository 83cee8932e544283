/*
 * Builds a form field from a title label stacked over an Entry, and keeps a bindable EntryText and
 * a read-only IsValid in step with it. Typing goes from the Entry's TextChanged into EntryText and
 * a validity check. EntryText goes back into the Entry through a binding whose source is the
 * control itself. Changing ValidMaxLength or IsRequired reruns the same check. Completing input
 * moves focus to NextControl's Entry.
 */
using Zalvaren.App.View.Core.Behaviors;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.Form
{
    /// <summary>
    /// A titled single-line text field of the form controls; valid while its length stays within
    /// ValidMaxLength and, if required, it is not empty.
    /// </summary>
    public class TextInputControl : Grid, IZalvarenInputControl
    {
        public static readonly BindableProperty EntryTextProperty = BindableProperty.Create("EntryText", typeof(string), typeof(TextInputControl), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create("PlaceholderText", typeof(string), typeof(TextInputControl), string.Empty, BindingMode.TwoWay);

        /// <summary>
        /// The key is private, so only the IsValid setter used by CheckIsValid can write the value;
        /// outside code can read or bind it.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(TextInputControl), default(bool));
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        private readonly Label Title = new Label();
        private readonly Entry EntryField = new Entry();
        /// <summary>
        /// At int.MaxValue the length test in CheckIsValid passes for any text until ValidMaxLength
        /// is set.
        /// </summary>
        private readonly MinMaxLengthBehavior MinMaxLengthBehavior = new MinMaxLengthBehavior { MaxLength = int.MaxValue };
        private bool _isRequired;

        public TextInputControl()
        {
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Children.Add(Title, 0, 0);
            Children.Add(EntryField, 0, 1);
            EntryField.Behaviors.Add(MinMaxLengthBehavior);

            EntryField.TextChanged += (sender, args) =>
            {
                EntryText = args.NewTextValue;
                // EntryField.Text already holds the new value here, so the check sees what was
                // typed.
                CheckIsValid();
            };
            EntryField.Completed += (sender, args) =>
            {
                // With no NextControl set, completing input leaves focus where it is.
                NextControl?.Control.Focus();
            };
            EntryField.SetBinding(Entry.TextProperty, new Binding(nameof(EntryText), source: this));
            EntryField.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(PlaceholderText), source: this));
            // IsRequired is false and the text is empty at this point, so IsValid starts true.
            CheckIsValid();
        }

        public string EntryText
        {
            get => (string)GetValue(EntryTextProperty);
            set => SetValue(EntryTextProperty, value);
        }

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        public int ValidMaxLength
        {
            get => MinMaxLengthBehavior.MaxLength;
            set
            {
                MinMaxLengthBehavior.MaxLength = value;
                CheckIsValid();
            }
        }

        public string TitleText
        {
            get => Title.Text;
            // Example: with IsRequired true, setting "Name" shows "Name *"; the getter returns the
            // label text including that suffix.
            set => Title.Text = IsRequired ? value + " *" : value;
        }

        public bool IsRequired
        {
            get => _isRequired;
            set
            {
                // The field is stored before revalidating and re-titling, because both steps read
                // IsRequired.
                _isRequired = value;
                CheckIsValid();
                TitleText = TitleText;
            }
        }

        public string KeyBoardType
        {
            // Unrecognized names, null included, fall back to Keyboard.Default.
            set => EntryField.Keyboard = value == "Numeric" ? Keyboard.Numeric : value == "Telephone" ? Keyboard.Telephone : value == "Email" ? Keyboard.Email : value == "Url" ? Keyboard.Url : value == "Chat" ? Keyboard.Chat : value == "Text" ? Keyboard.Text : Keyboard.Default;
        }

        public IZalvarenInputControl NextControl { get; set; }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            private set => SetValue(IsValidPropertyKey, value);
        }

        public InputView Control => EntryField;

        private void CheckIsValid()
        {
            var length = EntryField.Text?.Length ?? 0;
            // Example: with ValidMaxLength 5 and IsRequired true, this gives false for "", true
            // for "abc" and false for "abcdef"; a null text counts as length 0.
            IsValid = length <= ValidMaxLength && (!IsRequired || length > 0);
        }
    }
}
