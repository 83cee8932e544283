namespace ZALVAREN.Documentation.Contracts
{
    /// <summary>
    /// One part of the signature line under a table, with its caption.
    /// </summary>
    public class SignatureLinePart
    {
        public SignatureLinePart()
        {
        }

        public SignatureLinePart(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Width in percent of the line.
        /// </summary>
        public int Width { get; set; }
    }
}
