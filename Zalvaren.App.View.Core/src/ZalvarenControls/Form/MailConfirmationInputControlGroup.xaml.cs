/*
 * Pairs two entries for an email address and its repeat, copying each entry's text into a two-way
 * bindable property and recomputing the read-only IsValid after every text change. Validity
 * combines EmailValidatorBehavior and IsEqualBehavior with a required check on the first entry.
 * Completing the first entry moves focus to the second, and completing the second moves focus to
 * NextControl, so chaining controls through NextControl gives keyboard navigation across a form.
 * KeyBoardType and IsRequired are kept in plain fields and applied straight to the child entries
 * and the title label.
 */
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.View.Core.ZalvarenControls.Form
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailConfirmationInputControlGroup : Grid, IZalvarenInputControl
    {
        /// <summary>
        /// Defaults to two-way, so a view model bound without an explicit mode still receives the
        /// typed address.
        /// </summary>
        public static readonly BindableProperty EntryTextProperty = BindableProperty.Create(propertyName: "EntryText", returnType: typeof(string), declaringType: typeof(MailConfirmationInputControlGroup), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty EntryTextConfirmProperty = BindableProperty.Create(propertyName: "EntryTextConfirm", returnType: typeof(string), declaringType: typeof(MailConfirmationInputControlGroup), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(propertyName: "PlaceholderText", returnType: typeof(string), declaringType: typeof(TextInputControl), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The key stays private so only this class can write IsValid, while outside code reads or
        /// binds through IsValidProperty.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(NumericValidationBehavior), default(bool));
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        /// <summary>
        /// Keeps the name as given, so the getter returns that string rather than the Keyboard
        /// object it selected.
        /// </summary>
        private string _keyBoardType;
        private bool _isRequired;

        public MailConfirmationInputControlGroup()
        {
            InitializeComponent();

            EntryField.TextChanged += (sender, args) =>
            {
                // Runs on every change to the entry's text, whether typed or set in code; the
                // bound property gets the new value and validity is then recomputed from the
                // behaviors' current state.
                EntryText = args.NewTextValue;
                CheckIsValid();
            };

            EntryField.Completed += (sender, args) =>
            {
                // Moving focus here lets the user go from the address to its repeat with the
                // keyboard's completion key.
                EntryFieldConfirm.Focus();
            };

            EntryFieldConfirm.TextChanged += (sender, args) =>
            {
                EntryTextConfirm = args.NewTextValue;
                CheckIsValid();
            };

            EntryFieldConfirm.Completed += (sender, args) =>
            {
                // The null-conditional leaves focus where it is when this group is the last
                // control in the chain.
                NextControl?.Control.Focus();
            };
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



        public string EntryTextConfirm
        {
            get => (string)GetValue(EntryTextConfirmProperty);
            set => SetValue(EntryTextConfirmProperty, value);
        }

        public string ConfirmPlaceHolderText
        {
            get => EntryFieldConfirm.Placeholder;
            set => EntryFieldConfirm.Placeholder = value;
        }

        public IZalvarenInputControl NextControl { get; set; }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            private set => SetValue(IsValidPropertyKey, value);
        }

        public InputView Control => EntryField;

        public string KeyBoardType
        {
            get => _keyBoardType;
            set
            {
                _keyBoardType = value;
                // Matching is exact and case-sensitive, so "email", null or any unknown name falls
                // to Keyboard.Default; both entries always get the same keyboard.
                switch (value)
                {
                    case "Email":
                        EntryField.Keyboard = Keyboard.Email;
                        EntryFieldConfirm.Keyboard = Keyboard.Email;

                        break;
                    case "Text":
                        EntryField.Keyboard = Keyboard.Text;
                        EntryFieldConfirm.Keyboard = Keyboard.Text;
                        break;
                    case "Chat":
                        EntryField.Keyboard = Keyboard.Chat;
                        EntryFieldConfirm.Keyboard = Keyboard.Chat;
                        break;
                    case "Numeric":
                        EntryField.Keyboard = Keyboard.Numeric;
                        EntryFieldConfirm.Keyboard = Keyboard.Numeric;
                        break;
                    case "Telephone":
                        EntryField.Keyboard = Keyboard.Telephone;
                        EntryFieldConfirm.Keyboard = Keyboard.Telephone;
                        break;
                    case "Url":
                        EntryField.Keyboard = Keyboard.Url;
                        EntryFieldConfirm.Keyboard = Keyboard.Url;
                        break;
                    default:
                        EntryField.Keyboard = Keyboard.Default;
                        EntryFieldConfirm.Keyboard = Keyboard.Default;
                        break;
                }
            }
        }

        public string TitleText
        {
            get => Title.Text;
            // Goes through SetTitleText so the required marker follows IsRequired; for example
            // "Email" with IsRequired true shows "Email *".
            set => SetTitleText(value, IsRequired);
        }

        public bool IsRequired
        {
            get => _isRequired;
            set
            {
                _isRequired = value;
                // Validity is recomputed because requiredness changed: with both behaviors valid
                // and the first entry empty, switching IsRequired to true turns IsValid from true
                // to false.
                CheckIsValid();
                SetTitleText(TitleText, value);
            }
        }

        private void CheckIsValid()
        {
            // True only when both behaviors report valid and, if required, the first entry has
            // text; only the first entry's text is checked for emptiness here.
            IsValid = EmailValidatorBehavior.IsValid && IsEqualBehavior.IsValid && (!IsRequired || !string.IsNullOrEmpty(EntryField.Text));
        }

        private string SetTitleText(string text, bool isRequired)
        {
            // The += changes only the local copy, and the method returns the text it assigned to
            // the label.
            return Title.Text = isRequired ? text += " *" : text;
        }
    }
}
