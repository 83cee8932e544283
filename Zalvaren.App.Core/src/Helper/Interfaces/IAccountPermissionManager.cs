/*
 * Loads the account's web policies and answers asynchronously whether a given one is granted.
 */
using System.Threading.Tasks;
using Zalvaren.App.Core.Enums;

namespace Zalvaren.App.Core.Helper.Interfaces
{
    public interface IAccountPermissionManager
    {
        Task LoadAndStorePoliciesAsync();

        Task<bool> HasPolicyAsync(WebPolicy webPolicy);
    }
}
