using System.Collections.Generic;

namespace ZALVAREN.Documentation.Contracts
{
    /// <summary>
    /// One row of a documentation: a named value with its caption, or a table (ArrayElements), or a
    /// reference to a picture (Picture names an entry of Navigation.Pictures).
    /// </summary>
    public class ElementResult
    {
        public ElementResult()
        {
        }

        public ElementResult(string name, string text, string value)
        {
            Name = name;
            Text = text;
            Value = value;
        }

        public string Name { get; set; }

        public string Text { get; set; }

        public string Value { get; set; }

        public string Unit { get; set; }

        public string Description { get; set; }

        public string CddEntry { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Name of the picture shown in place of the value.
        /// </summary>
        public string Picture { get; set; }

        /// <summary>
        /// A row that is not visible is not printed; it hands captions and settings to the renderer.
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// The value equals the one in the device.
        /// </summary>
        public bool Synchronized { get; set; }

        public bool IsBold { get; set; }

        /// <summary>
        /// ARGB colour of the row's symbol; 0 for none.
        /// </summary>
        public int SymbolColorArgb { get; set; }

        /// <summary>
        /// Check box code of a test result, empty for none.
        /// </summary>
        public string TestResult { get; set; }

        public List<ArrayColumn> ArrayElements { get; set; }

        public List<SignatureLinePart> SignatureLine { get; set; }
    }
}
