using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces
{
    /// <summary>
    /// Creates service requests with attachments, either with or without user authorization.
    /// </summary>
    public interface IServiceRequestRepository
    {
        Task CreateServiceRequestUnauthorizedAsync(ServiceRequestRequest request, List<Attachment> attachments);
        Task CreateServiceRequestAuthorizedAsync(ServiceRequestRequest request, List<Attachment> attachments);
    }
}
