namespace NormeBex.Contracts.DIG
{
    /// <summary>
    /// Interface which the diagnostic main view model should implement
    /// </summary>
    public interface IDiagnostics
    {
        /// <summary>
        /// Called when the diagnostic main view closes.
        /// </summary>
        void OnClose();
    }
}
