using System;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A value with its unit that is edited in the text input popup; a tap runs
    /// <see cref="ShowInputDialog"/>.
    /// </summary>
    public class UiElementTextBox : UiElement, IFormatable
    {
        private string _currentValue;
        private string _unit;
        private string _originalValue;

        public UiElementTextBox()
        {
            TapCommand = new Command(() =>
            {
                if (Enabled)
                {
                    ShowInputDialog?.Invoke(this);
                }
            });
        }

        public FormatValues InputFormat { get; set; }

        /// <summary>Shows the input popup for this element.</summary>
        public Action<UiElement> ShowInputDialog { get; set; }

        /// <summary>Whether the parameters are read again after the value was written.</summary>
        public bool ReloadOfParameterAfterDownloadRequired { get; set; }

        /// <summary>
        /// The shown value; a value set here other than from the device is handed to
        /// <see cref="UiElement.ValueChanged"/>.
        /// </summary>
        public string CurrentValue
        {
            get => _currentValue;
            set => SetCurrentValue(value, true);
        }

        public string Unit
        {
            get => _unit;
            set
            {
                if (SetProperty(ref _unit, value))
                {
                    SendPropertyChanged(nameof(CurrentValueWithUnit));
                }
            }
        }

        public string CurrentValueWithUnit => string.IsNullOrEmpty(CurrentValue) ? CurrentValue
            : string.IsNullOrEmpty(Unit) ? CurrentValue : $"{CurrentValue} {Unit}";

        /// <summary>
        /// Shows a value read from the device; it is the value a cancelled edit returns to.
        /// </summary>
        public virtual void SetValueFromDataSource(string value)
        {
            _originalValue = value;
            SetCurrentValue(value, false);
        }

        /// <summary>
        /// Shows the value read from the device again, and hands it back to the device data.
        /// </summary>
        public void RestoreOriginalValue()
        {
            SetCurrentValue(_originalValue, true);
        }

        private void SetCurrentValue(string value, bool changedByUser)
        {
            if (SetProperty(ref _currentValue, value, nameof(CurrentValue)))
            {
                SendPropertyChanged(nameof(CurrentValueWithUnit));
                if (changedByUser)
                {
                    IsDefault = false;
                    ValueChanged?.Invoke(this, value);
                }
            }
        }
    }
}
