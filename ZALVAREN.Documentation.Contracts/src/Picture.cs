namespace ZALVAREN.Documentation.Contracts
{
    /// <summary>
    /// A picture of a documentation, kept as base64 text.
    /// </summary>
    public class Picture
    {
        public string Name { get; set; }

        /// <summary>
        /// File name of the picture.
        /// </summary>
        public string Text { get; set; }

        public string Encoding { get; set; } = "base64";

        public string PictureAsBytes { get; set; }

        /// <summary>
        /// Size of the picture in the document relative to its own size; 0 leaves the renderer's.
        /// </summary>
        public double ScalingFactor { get; set; }
    }
}
