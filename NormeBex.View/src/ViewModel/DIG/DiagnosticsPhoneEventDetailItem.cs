/*
 * Holds a description text paired with a value text, both as plain settable strings.
 */
namespace NormeBex.View.ViewModel.DIG
{
    public class DiagnosticsPhoneEventDetailItem
    {
        #region Properties

        public string Description { get; set; }

        public string Value { get; set; }

        #endregion
    }
}
