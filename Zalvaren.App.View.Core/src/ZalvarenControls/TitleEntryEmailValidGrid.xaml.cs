/*
 * Wraps a titled text entry in a grid that exposes its text as a two-way bindable EntryText and
 * reports an email check as the read-only bindable IsValid. Each text change copies the new text
 * into EntryText and refreshes IsValid from EmailValidatorBehavior. Pressing Completed moves focus
 * to the next grid in a chain set through NextZalvarenTitleEntryValidGrid.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvaren.App.View.Core.Behaviors;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public partial class TitleEntryEmailValidGrid : Grid, IZalvarenTitleEntryValidGrid
    {
        public static readonly BindableProperty EntryTextProperty = BindableProperty.Create("EntryText", typeof(string), typeof(TitleEntryEmailValidGrid), String.Empty, defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// The key is private, so only this class can set IsValid; it stays false until the first
        /// text change.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(TitleEntryEmailValidGrid), false);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public string EntryText
        {
            get { return (string)GetValue(EntryTextProperty); }
            set { SetValue(EntryTextProperty, value); }
        }

        public string TitleText
        {
            get { return Title.Text; }
            set { Title.Text = value; }
        }

        /// <summary>
        /// Write-only; any string not matched below, null included, falls through to the default
        /// keyboard.
        /// </summary>
        public string KeyBoardType
        {
            set
            {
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

        /// <summary>
        /// Forms a forward chain for the Completed handler; a null value ends the chain and focus
        /// stays put.
        /// </summary>
        public IZalvarenTitleEntryValidGrid NextZalvarenTitleEntryValidGrid { get; set; }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        public Entry EntryControl { get { return EntryField; } }

        public TitleEntryEmailValidGrid()
        {
            InitializeComponent();

            EntryField.TextChanged += (sender, args) =>
                                      {
                                          EntryText = args.NewTextValue;
                                          // IsValid is not computed from the text here but copied
                                          // from the behavior's current result on every change.
                                          IsValid = EmailValidatorBehavior.IsValid;
                                      };
            EntryField.Completed += (sender, args) =>
                                    {
                                        if (NextZalvarenTitleEntryValidGrid == null)
                                            return;

                                        NextZalvarenTitleEntryValidGrid.EntryControl.Focus();
                                    };
            // Lets values pushed into EntryText from a bound view model show in the entry; typed
            // text already flows back through the TextChanged handler above.
            EntryField.SetBinding(Entry.TextProperty, new Binding("EntryText", source: this));
        }
    }
}
