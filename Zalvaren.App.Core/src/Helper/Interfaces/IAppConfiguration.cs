/*
 * App settings and flags, plus the branch configuration that supplies AuthenticationProvider's
 * OIDC settings and asynchronous lookups of legal document URIs.
 */
using System.Threading.Tasks;

namespace Zalvaren.App.Core.Helper.Interfaces
{
    public interface IAppConfiguration
    {
        bool AreTermsOfUseAccepted { get; set; }
        bool SynchroniseDeviceData { get; set; }
        bool IsDev { get; }
        BranchConfiguration CurrentBranchConfiguration { get; }

        Task<string> GetTermsOfUseFileUriAsync();
        Task<string> GetDataProtectionNotesFileUriAsync();
    }
}
