namespace Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces
{
    /// <summary>
    /// Creates service requests with attachments, either with or without user authorization.
    /// </summary>
    public partial interface IServiceRequestRepository
    {
    }
}
