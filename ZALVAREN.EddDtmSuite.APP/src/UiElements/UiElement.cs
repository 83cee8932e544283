using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// One row of a parameter page, bound by the view <see cref="UiElementFactory.CreateElement"/>
    /// builds for its type. An element shown for a device variable names it by
    /// <see cref="Id"/>, <see cref="BlockType"/> and <see cref="BlockIndex"/>.
    /// </summary>
    public class UiElement : INotifyPropertyChanged
    {
        private string _label;
        private bool _visible = true;
        private bool _enabled = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; set; }

        public string BlockType { get; set; }

        public int BlockIndex { get; set; }

        public int Indent { get; set; }

        /// <summary>The element of the device description page the row was made from.</summary>
        public PageElement PageElementDefinition { get; set; }

        /// <summary>Whether the row shows a variable of the device (and not one of the app).</summary>
        public bool IsDeviceParameter { get; set; } = true;

        /// <summary>Whether the value is still the one read from the device.</summary>
        public bool IsDefault { get; set; } = true;

        /// <summary>Called with the element and its new value when the user changed it.</summary>
        public Action<UiElement, string> ValueChanged { get; set; }

        /// <summary>Run when the row is tapped.</summary>
        public ICommand TapCommand { get; set; }

        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }

        public bool Visible
        {
            get => _visible;
            set => SetProperty(ref _visible, value);
        }

        /// <summary>Whether the line below the element's row is shown.</summary>
        public bool SeparatorIsVisible { get; set; } = true;

        public bool Enabled
        {
            get => _enabled;
            set => SetProperty(ref _enabled, value);
        }

        public void SendPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            SendPropertyChanged(propertyName);
            return true;
        }
    }
}
