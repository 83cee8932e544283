/*
 * Caches contact data; callers check validity, fetch, reload when required, or clear the cache.
 */
namespace Zalvaren.App.Core.Helpers.Interfaces
{
    using System.Threading.Tasks;
    using View.Core.Helpers;

    public interface IContactDataManager
    {
        bool AreContactDataAlreadyLoadedAndValid();

        Task<ContactData> GetContactData();

        Task ReloadContactDataIfRequiredAsync();

        void ClearContactData();
    }
}
