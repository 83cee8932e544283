/*
 * Builds service endpoint URLs by joining the base URL, the controller name and the action name
 * with slashes; for example, Account and ContactData give "base/Account/ContactData". The base URL
 * is read once from the current branch configuration at construction, so an existing instance does
 * not see later branch changes.
 */
using System;
using System.Text;
using Zalvaren.App.Core.Extensions;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Helper.Interfaces;

namespace JalvaVio.App.Core.ServiceHelper
{
    public class ServiceUrlManager : IServiceUrlManager
    {
        private const char Slash = '/';
        private readonly string _baseUrl;

        public ServiceUrlManager()
        {
            _baseUrl = Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.ServiceBaseUrl;
        }

        public Uri GetUrlByAction(ControllerType controller, ActionType action)
        {
            var fullUrl = new StringBuilder();

            fullUrl.Append(_baseUrl).Append(Slash).Append(controller).Append(Slash).Append(action);

            // The Uri constructor throws UriFormatException when the joined text is not a valid
            // absolute URI.
            return new Uri(fullUrl.ToString());
        }

        public string GetBaseUrl()
        {
            return _baseUrl;
        }
    }
}
