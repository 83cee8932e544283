using System;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Pages;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A table of the page filled by a data server, with optional buttons below it.
    /// </summary>
    public class UiElementGenericTable : UiElement
    {
        public enum TableStyle
        {
            List,
            Grid,
        }

        /// <summary>
        /// A button below the table, shown as a glyph or as a text button.
        /// </summary>
        public class ButtonItem : UiElement
        {
            public bool IsIcon { get; set; }

            public string IconId { get; set; }

            public ICommand ClickCommand { get; set; }
        }

        public TableStyle Style { get; set; }

        public ButtonItem[] Buttons { get; set; } = new ButtonItem[0];

        /// <summary>Set by the view: fills the table from headers and a data server.</summary>
        public Action<string[], string[], IGridTableDataServer, string[]> InitGridTableControl { get; set; }

        /// <summary>Set by the view: selects a row.</summary>
        public Action<int> SetSelection { get; set; }

        /// <summary>Called with row and column when the user selects a cell.</summary>
        public Action<int, int> OnSelectionChanged { get; set; }
    }
}
