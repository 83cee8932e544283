namespace ZALVAREN.APP.ServiceInterface
{
    /// <summary>
    /// Represents a diagnostic property for VVO devices to display, e.g. raw frequency
    /// </summary>
    public class DiagnosticValue
    {
        /// <summary>
        /// Maps to Attribute.ID in EDD data model
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Maps to TranslatedString_t.Value in EDD data model
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// The string value is formatted according to VariableDescriptor_t.Scale and VariableDescriptor_t.Precision
        /// </summary>
        public string Value { get; set; }
    }
}
