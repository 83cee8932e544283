/*
 * Declares two asynchronous calls that submit a service request with a list of attachments and
 * return no result, one unauthorized and one authorized, with identical parameters.
 */
using System.Threading.Tasks;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy
{
    public interface IServiceRequestsProxy
    {
        Task CreateServiceRequestUnauthorizedAsync(
            ServiceRequestRequest request,
            System.Collections.Generic.List<Attachment> attachments
        );

        Task CreateServiceRequestAuthorizedAsync(
            ServiceRequestRequest request,
            System.Collections.Generic.List<Attachment> attachments
        );
    }
}
