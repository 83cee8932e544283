/*
 * Exposes the BranchConfiguration currently in effect through one read-only property.
 */
namespace Zalvaren.App.Core.Helper
{
    public interface IAppConfiguration
    {
        #region Public Properties

        /// <summary>Gets the current BranchConfiguration</summary>
        BranchConfiguration CurrentBranchConfiguration { get; }
        #endregion
    }
}
