namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// What the documentation of a device test assistant prints besides its fixed chapters.
    /// </summary>
    public class DeviceTestAssistantDocumentation
    {
        /// <summary>
        /// One chapter: the parameters of a device description page, printed at the placeholder
        /// Part of the report of the assistant AssistId (empty for every assistant).
        /// </summary>
        public class DocumentationTopic
        {
            /// <summary>
            /// The places in a report where topics are printed.
            /// </summary>
            public enum DocuPart
            {
                Placeholder1,
                Placeholder2
            }

            public DocuPart Part { get; set; }

            public string AssistId { get; set; }

            public string PageName { get; set; }

            public string LabelId { get; set; }
        }
    }
}
