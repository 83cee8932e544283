using Zalvaren.App.Core.AuthenticationProvider;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Services;

namespace Zalvaren.App.Core
{
    /// <summary>
    /// Registers the services this part implements. All are single instances; AppConfiguration
    /// reads the embedded configuration and the key-value store when first resolved.
    /// </summary>
    public static class BootstrapZalvarenAppCore
    {
        public static void Setup(IIoc ioc)
        {
            ioc.RegisterSingle<IAppConfiguration, AppConfiguration>();
            ioc.RegisterSingle<IAccountStoreManager, AccountStoreManager>();
            ioc.RegisterSingle<IConnectivityManager, ConnectivityManager>();
            ioc.RegisterSingle<IBarCodeScannerConfiguration, BarCodeScannerConfiguration>();
            ioc.RegisterSingle<IAuthenticationProvider, AuthenticationProvider.AuthenticationProvider>();
            ioc.RegisterSingle<IDialogService, DialogService>();
            ioc.RegisterSingle<ICompression, Compression>();
        }
    }
}
