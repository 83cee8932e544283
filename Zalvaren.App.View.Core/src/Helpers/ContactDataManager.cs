namespace Zalvaren.App.View.Core.Helpers
{
    using System.Threading.Tasks;
    using Zalvaren.App.Core.Helper.Interfaces;
    using Zalvaren.App.Core.Helpers.Interfaces;
    using Zalvaren.App.Core.Ioc;
    using Zalvaren.App.Core.Localization;
    using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;

    /// <summary>
    /// Holds the contact data in memory. They are loaded for the signed-in account when its
    /// credentials are stored on a known device, else anonymously for the device's region, and
    /// loaded again when the app language changed or after ClearContactData.
    /// </summary>
    public class ContactDataManager : IContactDataManager
    {
        private ContactData _contactData;

        public bool AreContactDataAlreadyLoadedAndValid()
        {
            var contactData = _contactData;
            return contactData != null && contactData.LanguageCode == Ioc.Current.GetInstance<ILocalize>().GetCurrentTwoLetterIsoLanguageName();
        }

        public async Task<ContactData> GetContactData()
        {
            await ReloadContactDataIfRequiredAsync().ConfigureAwait(false);
            return _contactData;
        }

        public async Task ReloadContactDataIfRequiredAsync()
        {
            if (AreContactDataAlreadyLoadedAndValid())
            {
                return;
            }

            var localize = Ioc.Current.GetInstance<ILocalize>();
            var accountRepository = Ioc.Current.GetInstance<IAccountRepository>();
            var languageCode = localize.GetCurrentTwoLetterIsoLanguageName();
            var response = Ioc.Current.GetInstance<IAccountStoreManager>().AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown()
                ? await accountRepository.GetExtendedContactDataAsync(languageCode).ConfigureAwait(false)
                : await accountRepository.GetAnonymousExtendedContactDataAsync(localize.GetCurrentTwoLetterIsoRegionName(), languageCode).ConfigureAwait(false);
            _contactData = new ContactData(response, languageCode);
        }

        public void ClearContactData()
        {
            _contactData = null;
        }
    }
}
