using System.Collections.Generic;

namespace ZALVAREN.Documentation.Contracts
{
    /// <summary>
    /// One column of a table row: its heading and its cells.
    /// </summary>
    public class ArrayColumn
    {
        public ArrayColumn()
        {
        }

        public ArrayColumn(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Width in percent of the table.
        /// </summary>
        public int Width { get; set; }

        public List<ElementResult> Rows { get; set; } = new List<ElementResult>();
    }
}
