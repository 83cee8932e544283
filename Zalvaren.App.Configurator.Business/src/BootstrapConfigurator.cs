/*
 * Registers the configurator manager as one shared instance behind its interface, and registers
 * the configuration files view model as an ordinary registration.
 */
using Zalvaren.App.Configurator.Contracts.Interfaces;
using Zalvaren.App.Configurator.View.ViewModel;
using Zalvaren.App.Core.Ioc;

namespace Zalvaren.App.Configurator.Business
{
    public static class BootstrapConfigurator
    {
        public static void Setup(IIoc ioc)
        {
            ioc.RegisterSingle<IConfiguratorManager, ConfiguratorManager>();
            ioc.Register<ConfiguratorFilesViewModel>();
        }
    }
}
