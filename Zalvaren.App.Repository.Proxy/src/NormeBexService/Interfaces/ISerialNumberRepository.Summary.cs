namespace Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces
{
    /// <summary>
    /// Serial number lookups, documents, certificates and device files.
    /// </summary>
    public partial interface ISerialNumberRepository
    {
    }
}
