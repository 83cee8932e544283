namespace ZALVAREN.APP.ServiceInterface
{
    /// <summary>
    /// Represents a group of diagnostic properties for VVO devices to display, e.g. General/Communication
    /// </summary>
    public class DiagnosticValueGroup
    {
        /// <summary>
        /// Maps to AttributeCollection.ID in EDD data model
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Maps to TranslatedString_t.Value in EDD data model
        /// </summary>
        public string Label { get; set; }
    }
}
