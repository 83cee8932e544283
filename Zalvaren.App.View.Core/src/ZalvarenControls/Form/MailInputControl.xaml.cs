/*
 * Wraps one email entry, copying its text into the two-way EntryText and recomputing the read-only
 * IsValid from EmailValidatorBehavior and the required flag after each change. EntryText and
 * PlaceholderText are also bound back into the entry, so values set from a view model show up in
 * it. Completing the entry moves focus to NextControl, and IsRequired adds a marker to the title
 * text.
 */
using Zalvaren.App.Core.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvaren.App.Core.Ioc;

namespace Zalvaren.App.View.Core.ZalvarenControls.Form
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailInputControl : Grid, IZalvarenInputControl
    {
        public static readonly BindableProperty EntryTextProperty = BindableProperty.Create(propertyName: "EntryText", returnType: typeof(string), declaringType: typeof(MailInputControl), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(propertyName: "PlaceholderText", returnType: typeof(string), declaringType: typeof(TextInputControl), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);


        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(MailInputControl), default(bool));
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        private bool _isRequired;

        public MailInputControl()
        {
            // Runs first so EntryField and Title exist before the handlers and bindings below use
            // them.
            InitializeComponent();

            EntryField.TextChanged += (sender, args) =>
            {
                // Keeps EntryText current as the user types; validity follows immediately after.
                EntryText = args.NewTextValue;
                CheckIsValid();
            };

            EntryField.Completed += (sender, args) =>
            {
                // Nothing happens when no next control is set.
                NextControl?.Control.Focus();
            };

            // Binding Entry.Text to EntryText with this control as source lets a value set by a
            // view model appear in the entry; together with the TextChanged handler, text flows
            // both ways.
            EntryField.SetBinding(Entry.TextProperty, new Binding(nameof(EntryText), source: this));
            // The placeholder flows only from PlaceholderText into the entry.
            EntryField.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(PlaceholderText), source: this));
        }

        public string EntryText
        {
            get { return (string)GetValue(EntryTextProperty); }
            set { SetValue(EntryTextProperty, value); }
        }

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        public string TitleText
        {
            get => Title.Text;
            // The marker is added when IsRequired is true, e.g. "Email" becomes "Email *".
            set => SetTitleText(value, IsRequired);
        }

        public bool IsRequired
        {
            get => _isRequired;
            set
            {
                _isRequired = value;
                // Only the title is updated here; IsValid is recomputed on the next text change.
                SetTitleText(TitleText, value);
            }
        }

        private string SetTitleText(string text, bool isRequired)
        {
            return Title.Text = isRequired ? text += " *" : text;
        }

        public string KeyBoardType
        {
            set
            {
                // Exact, case-sensitive match; null or unknown names select Keyboard.Default. The
                // property is write-only, so the chosen name can't be read back.
                switch (value)
                {
                    case "Email":
                        EntryField.Keyboard = Keyboard.Email;
                        break;
                    case "Text":
                        EntryField.Keyboard = Keyboard.Text;
                        break;
                    case "Chat":
                        EntryField.Keyboard = Keyboard.Chat;
                        break;
                    case "Numeric":
                        EntryField.Keyboard = Keyboard.Numeric;
                        break;
                    case "Telephone":
                        EntryField.Keyboard = Keyboard.Telephone;
                        break;
                    case "Url":
                        EntryField.Keyboard = Keyboard.Url;
                        break;
                    default:
                        EntryField.Keyboard = Keyboard.Default;
                        break;
                }
            }
        }

        public IZalvarenInputControl NextControl { get; set; }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            private set => SetValue(IsValidPropertyKey, value);
        }

        private void CheckIsValid()
        {
            // True only when the email behavior reports valid and, if required, the entry is
            // non-empty; for example, required with empty text gives false whatever the behavior
            // says.
            IsValid = EmailValidatorBehavior.IsValid && (!IsRequired || !string.IsNullOrEmpty(EntryField.Text));
        }

        public InputView Control => EntryField;
    }
}
