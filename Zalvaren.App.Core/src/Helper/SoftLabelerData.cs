using System.Runtime.Serialization;

namespace Zalvaren.App.Core.Helper
{
    /// <summary>
    /// Branding of one soft labeler, chosen at run time by its identifier code.
    /// </summary>
    [DataContract]
    public class SoftLabelerData : PrivateLabelerData
    {
        /// <summary>
        /// Key under which the identifier code of the chosen soft labeler is stored.
        /// </summary>
        public const string StorageKey = "com.zalvaren.tools.soft.labeler.identifier.code";

        /// <summary>
        /// The soft labeler used while none is chosen; callers compare against this instance.
        /// </summary>
        public static readonly SoftLabelerData GenericSoftLabeler = new SoftLabelerData { IdentifierCode = string.Empty };

        [DataMember(Name = "IdentifierCode")]
        public string IdentifierCode { get; set; }

        [DataMember(Name = "BackgroundColor")]
        public string BackgroundColor { get; set; }

        [DataMember(Name = "VisualElementsColor")]
        public string VisualElementsColor { get; set; }
    }
}
