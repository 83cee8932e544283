/*
 * Holds a menu entry's description text, its integer index and an enabled flag, all plain settable
 * auto properties.
 */
namespace NormeBex.View.ViewModel.DIG
{
    public class DiagnosticsPhoneMenuItem
    {
        #region Properties

        public string Description { get; set; }

        public int Index { get; set; }

        public bool Enabled { get; set; }

        #endregion
    }
}
