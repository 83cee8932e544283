/*
 * Reads and sets the terms-of-use acceptance flag.
 */
namespace Zalvaren.App.Core.Helper
{
    public interface IAppSettings
    {
        #region Public Methods and Operators

        bool AreTermsOfUseAccepted();

        void SetTermsOfUseAccepted();

        #endregion
    }
}
