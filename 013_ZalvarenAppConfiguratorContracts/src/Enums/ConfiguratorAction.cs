namespace Zalvaren.App.Configurator.Contracts.Enums
{
    /// <summary>
    /// User actions offered on saved configurations; order gives each member's numeric value.
    /// </summary>
    public enum ConfiguratorAction
    {
        OpenInConfigurator,
        OpenPdf,
        DeleteFile,
        DeleteAllFiles
    }
}
