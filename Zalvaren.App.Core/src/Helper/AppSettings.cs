/*
 * Keeps the terms-of-use acceptance flag as a bool in the key-value store from the Xamarin.Forms
 * DependencyService, under one fixed key.
 */
namespace Zalvaren.App.Core.Helper
{
    using Zalvaren.App.Core.CrossPlatformPlugins;

    using Xamarin.Forms;

    /// <summary>
    /// Usage:
    /// <para />
    /// -> IAppSettings settings = DependencyService.Get{IAppSettings}();
    /// <para />
    /// -> settings.SetTermsOfUseAccepted(); // set flag.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        #region Fields

        private const string TermsOfUseAccepted = "com.zalvaren.tools.terms.of.use.accepted";

        /// <summary>
        /// Resolved when the instance is constructed, so an IKeyValueStore implementation must be
        /// registered before then.
        /// </summary>
        private readonly IKeyValueStore _keyValueStore = DependencyService.Get<IKeyValueStore>();

        #endregion

        #region Public Methods and Operators

        public bool AreTermsOfUseAccepted()
        {
            // Contains is not checked first, so an unset key yields whatever Load returns for a
            // missing bool.
            return this._keyValueStore.Load<bool>(TermsOfUseAccepted);
        }

        public void SetTermsOfUseAccepted()
        {
            // Only true is ever saved here.
            this._keyValueStore.Save(TermsOfUseAccepted, true);
        }

        #endregion
    }
}
