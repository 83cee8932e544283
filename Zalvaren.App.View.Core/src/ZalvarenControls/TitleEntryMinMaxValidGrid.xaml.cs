/*
 * Wraps an Entry with a title, keeps its text in the two-way bindable EntryText, and after each
 * text change copies MinMaxLengthBehavior.IsValid into the read-only bindable IsValid. Length
 * limits and the password flag pass straight through to MinMaxLengthBehavior and EntryField. When
 * the user completes input, focus moves to NextZalvarenTitleEntryValidGrid, so grids can be
 * chained into a form.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public partial class TitleEntryMinMaxValidGrid : Grid,IZalvarenTitleEntryValidGrid
    {
		/// <summary>
		/// Defaults to an empty string and binds two-way, so a page bound to EntryText receives
		/// edits without setting a mode.
		/// </summary>
		public static readonly BindableProperty EntryTextProperty = BindableProperty.Create(
			propertyName: "EntryText",
			returnType: typeof(string),
			declaringType: typeof(TitleEntryMinMaxValidGrid),
			defaultValue: string.Empty,
			defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The key stays private, so only this class can write IsValid.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(
            "IsValid",
            typeof(bool),
            typeof(Behaviors.NumericValidationBehavior),
            false);

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        private string _keyBoardType;

        /// <summary>
        /// InitializeComponent must run before EntryField is touched; the binding uses this grid as
        /// its source, so a value set on EntryText shows in the field.
        /// </summary>
        public TitleEntryMinMaxValidGrid ()
        {
            InitializeComponent();
            EntryField.TextChanged += TextChanged;
            EntryField.Completed += EntryFieldOnCompleted;
            EntryField.SetBinding(Entry.TextProperty, new Binding("EntryText", BindingMode.Default, null, null, null, this));
        }

        /// <summary>
        /// Both limits live only in MinMaxLengthBehavior; the grid keeps no copy.
        /// </summary>
        public int ValidMinLength
        {
            get { return MinMaxLengthBehavior.MinLength; }

            set { MinMaxLengthBehavior.MinLength = value; }
        }

        public int ValidMaxLength
        {
            get { return MinMaxLengthBehavior.MaxLength; }

            set { MinMaxLengthBehavior.MaxLength = value; }
        }

        public string EntryText
        {
            get { return (string)GetValue(EntryTextProperty); }
            set { SetValue(EntryTextProperty, value); }
        }

        public bool IsPassword
        {
            get { return EntryField.IsPassword; }
            set { EntryField.IsPassword = value; }
        }

        public string TitleText
        {
            get { return Title.Text; }
            set { Title.Text = value; }
        }

        /// <summary>
        /// The getter returns the name as given; any name outside the six cases, including null,
        /// selects Keyboard.Default, e.g. "Phone" gives Default, not Telephone.
        /// </summary>
        public string KeyBoardType
        {
            get { return _keyBoardType; }
            set
            {
                _keyBoardType = value;
                switch (value)
                {
                    case ("Email"):
                        EntryField.Keyboard = Keyboard.Email;
                        break;
                    case ("Text"):
                        EntryField.Keyboard = Keyboard.Text;
                        break;
                    case ("Chat"):
                        EntryField.Keyboard = Keyboard.Chat;
                        break;
                    case ("Numeric"):
                        EntryField.Keyboard = Keyboard.Numeric;
                        break;
                    case ("Telephone"):
                        EntryField.Keyboard = Keyboard.Telephone;
                        break;
                    case ("Url"):
                        EntryField.Keyboard = Keyboard.Url;
                        break;
                    default:
                        EntryField.Keyboard = Keyboard.Default;
                        break;
                }

            }
        }

        /// <summary>
        /// Null ends the chain: completing input then moves focus nowhere.
        /// </summary>
        public IZalvarenTitleEntryValidGrid NextZalvarenTitleEntryValidGrid { get; set; }

        private void TextChanged(object sender, TextChangedEventArgs args)
        {
            EntryText = args.NewTextValue;
            // IsValid changes only here, so it stays false until the first edit and keeps its last
            // value between edits.
            IsValid = MinMaxLengthBehavior.IsValid;
        }

        private void EntryFieldOnCompleted(object sender, EventArgs args)
        {
            var nextControl = NextZalvarenTitleEntryValidGrid;
            // Focus goes to the next grid's inner Entry, reached through EntryControl.
            nextControl?.EntryControl.Focus();
        }

        /// <summary>
        /// Bindings can observe this value but cannot set it, since writes need IsValidPropertyKey.
        /// </summary>
        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        public Entry EntryControl => EntryField;
    }
}
