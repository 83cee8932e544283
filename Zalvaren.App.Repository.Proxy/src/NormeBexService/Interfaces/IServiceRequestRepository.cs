using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces
{
    /// <summary>
    /// Both methods send the same request and attachments and differ only in the endpoint they post
    /// to.
    /// </summary>
    public partial interface IServiceRequestRepository
    {
        /// <summary>
        ///     Creates a sevice request as anonymous user
        /// </summary>
        /// <param name="request">Service Request</param>
        /// <param name="attachments">Optional attachments to send</param>
        Task CreateServiceRequestUnauthorizedAsync(ServiceRequestRequest request, List<Attachment> attachments);

        /// <summary>
        ///     Creates a sevice request as logged in user
        /// </summary>
        /// <param name="request">Service Request</param>
        /// <param name="attachments">Optional attachments to send</param>
        Task CreateServiceRequestAuthorizedAsync(ServiceRequestRequest request, List<Attachment> attachments);
    }
}
