using Zalvaren.App.Core.Ioc;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ModelLibrary
{
    /// <summary>
    /// Registers the device model's services for backups and documentation, which the device pages
    /// and the cloud synchronisation resolve.
    /// </summary>
    public static class BootstrapModelLibrary
    {
        public static void Setup(IIoc ioc)
        {
            ioc.RegisterSingle<ZALVAREN.EddDtmSuite.APP.Model.Interfaces.IParameterBackupService, ParameterBackupService>();
            ioc.RegisterSingle<ZALVAREN.EddDtmSuite.APP.Model.Interfaces.IDocumentationService, DocumentationService>();
        }
    }
}
