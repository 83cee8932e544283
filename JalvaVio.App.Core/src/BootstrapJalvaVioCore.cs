/*
 * Registers the core services in the IoC container, each as a single shared instance, so later
 * lookups by interface get these implementations. Some of them resolve other services in their
 * constructors (ApplicationSettings needs IKeyValueStore, ServiceLogin needs IAppConfiguration),
 * so those must be resolvable by the time these singletons are first built.
 */
namespace JalvaVio.App.Core
{
    using Tools.Service.Contract;

    using Zalvaren.App.Core.Ioc;
    using Zalvaren.App.Core.Localization;
    using Zalvaren.App.Logging;

    using ZALVAREN.APP.ServiceInterface;
    
    using JalvaVio.App.Core.Localization;
    using JalvaVio.App.Core.Parametrization;
    using JalvaVio.App.Core.ServiceHelper;

    /// <summary>
    /// Class for bootstrapping core classes in IoC.
    /// </summary>
    public static class BootstrapJalvaVioCore
    {
        #region Methods

        /// <summary>
        /// Setups the bootstrap.
        /// </summary>
        /// <param name="ioc">The ioc.</param>
        public static void Setup(IIoc ioc)
        {
            ioc.RegisterSingle<ILocalizationManager, LocalizationManager>();
            // Registered through a factory instead of an interface mapping, so it is looked up by
            // its concrete type.
            ioc.RegisterSingle(() => new KeyRingStorageManager());
            ioc.RegisterSingle<IApplicationSettings, ApplicationSettings>();
            ioc.RegisterSingle<IMyZalvarenServiceConnector, MyZalvarenServiceConnector>();
            ioc.RegisterSingle<IServiceLogin, ServiceLogin>();
            ioc.RegisterSingle<IAppEventLogger, AppEventLogger>();
            ioc.RegisterSingle<IAccountStoreManager, AccountStoreManager>();
            ioc.RegisterSingle<IServiceUrlManager, ServiceUrlManager>();
            ioc.RegisterSingle<IContactDataManager, ContactDataManager>();
            ioc.RegisterSingle<IConfigurationFilesManager, ConfigurationFilesManager>();
        }

        #endregion
    }
}
