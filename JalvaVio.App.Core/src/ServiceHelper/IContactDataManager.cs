/*
 * Contract for contact data that getters load on demand, that can be force-reloaded, and whose
 * cache can be cleared.
 */
using System.Threading.Tasks;

namespace JalvaVio.App.Core.ServiceHelper
{
    public interface IContactDataManager
    {
        bool AreContactDataAlreadyLoaded();
        Task<string> GetWebSiteUrl();
        Task<string> GetEmail();
        Task<string> GetPhone();
        Task ReloadContactData();
        void ClearContactData();
    }
}
