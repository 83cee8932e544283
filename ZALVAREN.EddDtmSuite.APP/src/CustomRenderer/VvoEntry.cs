using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.CustomRenderer
{
    /// <summary>
    /// Entry of the input popups; a numeric input gets the numeric keyboard.
    /// </summary>
    public class VvoEntry : Entry
    {
        public static readonly BindableProperty IsNumericInputProperty =
            BindableProperty.Create(nameof(IsNumericInput), typeof(bool), typeof(VvoEntry), false,
                propertyChanged: (bindable, _, __) => ((VvoEntry)bindable).UpdateKeyboard());

        public bool IsNumericInput
        {
            get => (bool)GetValue(IsNumericInputProperty);
            set => SetValue(IsNumericInputProperty, value);
        }

        /// <summary>Numbers are typed on the number pad only (PINs).</summary>
        public bool UseNumberKeyPad
        {
            get => Keyboard == Keyboard.Numeric;
            set
            {
                if (value)
                {
                    Keyboard = Keyboard.Numeric;
                }
            }
        }

        private void UpdateKeyboard()
        {
            Keyboard = IsNumericInput ? Keyboard.Numeric : Keyboard.Default;
        }
    }
}
