/*
 * Names four actions: show in the configurator, show as PDF, delete one, delete all.
 */
namespace Zalvaren.App.Configurator.Contracts.Enums
{
    public enum ConfiguratorAction
    {
        SHOW_ON_CONFIGURATOR,
        SHOW_AS_PDF,
        DELETE,
        DELETE_ALL
    }
}
