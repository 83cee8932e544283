/*
 * Shows a password entry with a confirmation entry under a title label. Every keystroke in either
 * entry copies the text into a two-way bindable property and recomputes a read-only IsValid flag.
 * The flag combines the IsValid values of IsEqualBehavior and MyZalvarenPasswordValidatorBehavior
 * with the IsRequired setting. Pressing return moves focus from the first entry to the
 * confirmation, then to NextControl's input. A keyboard name string sets the keyboard on both
 * entries, and the title gains a " *" marker while the group is required.
 */
using Zalvaren.App.View.Core.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.View.Core.ZalvarenControls.Form
{
    public partial class PasswordConfirmationInputControlGroup : Grid, IZalvarenInputControl
    {
        #region Fields

        /// <summary>
        /// Two-way by default, so a bound view model receives what the user types; starts as an
        /// empty string.
        /// </summary>
        public static readonly BindableProperty EntryTextProperty = BindableProperty.Create("EntryText",
                                                                                            typeof(string), typeof(PasswordConfirmationInputControlGroup), string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty EntryTextConfirmProperty = BindableProperty.Create("EntryTextConfirm",
                                                                                            typeof(string), typeof(PasswordConfirmationInputControlGroup), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create("PlaceholderText",
                                                                                                   typeof(string), typeof(TextInputControl), string.Empty, BindingMode.TwoWay);

        #endregion

        public PasswordConfirmationInputControlGroup()
        {
            InitializeComponent();

            // Handlers are attached after InitializeComponent because EntryField and
            // EntryFieldConfirm exist only once the XAML is loaded.
            EntryField.TextChanged += (sender, args) =>
            {
                EntryText = args.NewTextValue;
                CheckIsValid();
            };
            // Return in the first entry sends the user straight to the confirmation rather than
            // leaving the group.
            EntryField.Completed += (sender, args) =>
            {
                EntryFieldConfirm.Focus();
            };

            EntryFieldConfirm.TextChanged += (sender, args) =>
            {
                EntryTextConfirm = args.NewTextValue;
                CheckIsValid();
            };
            EntryFieldConfirm.Completed += (sender, args) =>
            {
                // When NextControl is unset the null-conditional skips the call, so focus simply
                // stays where it is.
                NextControl?.Control.Focus();
            };
        }
        #region Properties

        public string EntryText
        {
            get { return (string)GetValue(EntryTextProperty); }
            set { SetValue(EntryTextProperty, value); }
        }

        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }

        public string EntryTextConfirm
        {
            get { return (string)GetValue(EntryTextConfirmProperty); }
            set { SetValue(EntryTextConfirmProperty, value); }
        }

        public string ConfirmPlaceHolderText
        {
            get { return EntryFieldConfirm.Placeholder; }
            set { EntryFieldConfirm.Placeholder = value; }
        }

        /// <summary>
        /// Read only by the confirmation entry's Completed handler to chain focus onward.
        /// </summary>
        public IZalvarenInputControl NextControl { get; set; }

        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(NumericValidationBehavior), false);
        /// <summary>
        /// Public code can read IsValid but not set it; only CheckIsValid writes it, through the
        /// private key.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        /// <summary>
        /// Only the first entry is exposed, so a preceding control that focuses this group lands on
        /// the password field, not the confirmation.
        /// </summary>
        public InputView Control
        {
            get
            {
                return EntryField;
            }
        }

        string _keyBoardType;
        public string KeyBoardType
        {
            get
            {
                return _keyBoardType;
            }
            set
            {
                _keyBoardType = value;
                // The match is exact and case-sensitive: "Numeric" gives both entries the numeric
                // keyboard, while "numeric" or null falls through to Keyboard.Default.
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

        void CheckIsValid()
        {
            // For example, with IsRequired true and an empty first entry the result is false
            // whatever the behaviors report; only the first entry's text is tested for emptiness.
            IsValid = IsEqualBehavior.IsValid && MyZalvarenPasswordValidatorBehavior.IsValid && (!IsRequired || !string.IsNullOrEmpty(EntryField.Text));
        }
        public string TitleText
        {
            // Returns the displayed label, which includes the " *" marker while the group is
            // required.
            get { return Title.Text; }
            set { SetTitleText(value, IsRequired); }
        }

        bool _isRequired;
        public bool IsRequired
        {
            get
            {
                return _isRequired;
            }
            set
            {
                _isRequired = value;
                // Revalidates at once because the required setting alone can change the result,
                // then redraws the title marker.
                CheckIsValid();
                SetTitleText(TitleText, value);
            }
        }

        private string SetTitleText(string text, bool isRequired)
        {
            // For example, ("Password", true) shows "Password *" and ("Password", false) shows
            // "Password"; the assigned text is also returned.
            return Title.Text = isRequired ? text + " *" : text;
        }

        #endregion
    }

}
