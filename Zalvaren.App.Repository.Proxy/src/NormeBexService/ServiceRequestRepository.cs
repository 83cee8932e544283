/*
 * Creates service requests through the service-requests proxy taken from the proxy factory, with
 * the authorized or anonymous call chosen by method. Each call awaits the proxy. Any exception is
 * logged with a message naming the request kind and then rethrown unchanged, so callers still
 * observe the failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy;

namespace Zalvaren.App.Repository.Proxy.NormeBexService
{
	public class ServiceRequestRepository : IServiceRequestRepository
	{
		private readonly ILogger<ServiceRequestRepository> _logger;
		private readonly IServiceRequestsProxy _serviceRequestProxy;

		public ServiceRequestRepository(
			ILogger<ServiceRequestRepository> logger,
			IProxyFactory proxyFactory)
		{
			_logger = logger;
			_serviceRequestProxy  = proxyFactory.GetServiceRequestProxy();
		}

		public async Task CreateServiceRequestUnauthorizedAsync(ServiceRequestRequest request, List<Attachment> attachments)
		{
			try
			{
				await _serviceRequestProxy.CreateServiceRequestUnauthorizedAsync(request, attachments).ConfigureAwait(false);
			}
			catch (HttpUnsuccessfulResponseException ex)
			{
				// The HTTP-specific catch precedes the general one and only changes the log
				// message; both rethrow with the original stack trace.
				_logger.Error(ex, "Http exception occurred while creating a unauthorized service request");
				throw;
			}
			catch (Exception ex)
			{
				_logger.Error(ex, "Unexpected exception occurred while creating a unauthorized service request");
				throw;
			}
		}

		public async Task CreateServiceRequestAuthorizedAsync(ServiceRequestRequest request, List<Attachment> attachments)
		{
			try
			{
				// Same pattern as the anonymous call, differing only in the proxy method and the
				// log wording.
				await _serviceRequestProxy.CreateServiceRequestAuthorizedAsync(request, attachments).ConfigureAwait(false);
			}
			catch (HttpUnsuccessfulResponseException ex)
			{
				_logger.Error(ex, "Http exception occurred while creating a authorized service request");
				throw;
			}
			catch (Exception ex)
			{
				_logger.Error(ex, "Unexpected exception occurred while creating a authorized service request");
				throw;
			}
		}
	}
}
