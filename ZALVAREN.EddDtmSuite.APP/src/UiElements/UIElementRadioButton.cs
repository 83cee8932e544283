using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A value chosen with radio buttons, one per option; the group is named by the element's id.
    /// </summary>
    public class UIElementRadioButton : UiElement
    {
        /// <summary>
        /// One option of the group.
        /// </summary>
        public class RadioButtonItem : UiSelectionListItem
        {
            private bool _isEnabled = true;

            public object Value => Data;

            public bool IsEnabled
            {
                get => _isEnabled;
                set => _isEnabled = value;
            }
        }

        public EditSize EditSize { get; set; }

        public List<RadioButtonItem> Items { get; set; } = new List<RadioButtonItem>();

        public bool SeparatorIsVisible { get; set; }

        /// <summary>Called with the group name and the value of the option checked.</summary>
        public Action<string, object> SelectionChanged { get; set; }
    }
}
