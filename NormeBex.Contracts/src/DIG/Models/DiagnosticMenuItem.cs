using NormeBex.Contracts.DIG.Enums;

namespace NormeBex.Contracts.DIG.Models
{
    /// <summary>
    /// Represents an menu item of the diagnostic menu or the diagnostic submenu
    /// </summary>
    public class DiagnosticMenuItem
    {
        public string Description { get; set; }
        public string Value { get; set; }
        public string IconSource { get; set; }
        public DiagnosticEnum TargetType { get; set; }
        /// <summary>
        /// Only rows that lead somewhere show the disclosure arrow; None means no target.
        /// </summary>
        public bool ShowDisclosureIndicator => TargetType != DiagnosticEnum.None;
    }
}
