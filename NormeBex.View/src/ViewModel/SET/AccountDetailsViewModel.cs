/*
 * Fills a bound list with the signed-in account's details. It shows a loading row first, then
 * either one titled row per field or a single error row when the service returns nothing. The
 * service call runs on a worker thread through Task.Run, and every change to MenuItems is posted
 * to the main thread. AccountDetailListItem is the row type; it is initialised as a loading, error
 * or image-title-subtitle item.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using NormeBex.Contracts.SET.Interfaces;
using Xamarin.Forms;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;

namespace NormeBex.View.ViewModel.SET
{
    /// <summary>
    /// The details of the signed-in account as read from the service, one row per field; a
    /// failed read leaves an error row.
    /// </summary>
    public class AccountDetailsViewModel : ViewModelBase
    {
        private readonly ISettingsManager _settingsManager;
        private readonly ILocalizationManager _localizer;

        public AccountDetailsViewModel(ISettingsManager settingsManager, ILocalizationManager localizer)
        {
            _settingsManager = settingsManager;
            _localizer = localizer;
        }

        public ObservableCollection<AccountDetailListItem> MenuItems { get; } = new ObservableCollection<AccountDetailListItem>();

        public async Task AccountDetailsDataAsync()
        {
            // The loading row replaces whatever rows an earlier call left in the list.
            Device.BeginInvokeOnMainThread(() =>
            {
                MenuItems.Clear();
                MenuItems.Add(new AccountDetailListItem { Title = _localizer.GetRessource("Kopf_sId_171018_18") + " ..." }.InitAsLoadingListItem<AccountDetailListItem>());
            });

            // CancellationToken.None is passed, so the call runs to its end even if the page is
            // left.
            var details = await Task.Run(() => _settingsManager.AccountDetails(CancellationToken.None)).ConfigureAwait(false);

            Device.BeginInvokeOnMainThread(() =>
            {
                MenuItems.Clear();
                // A null result is the only failure case handled here, and the error row is then
                // the list's only entry.
                if (details == null)
                {
                    MenuItems.Add(new AccountDetailListItem { Title = _localizer.GetRessource("Kopf_sId_171018_23") }.InitAsErrorListItem<AccountDetailListItem>());
                    return;
                }

                // The titles are fixed English texts, not localised resources. Combined fields
                // join their parts with one space, and concatenation turns a null part into an
                // empty string. Example: PostalCode "1234" with a null Locality shows "1234 ".
                Add("E-Mail", details.Email);
                Add("Name", details.FirstName + " " + details.LastName);
                Add("Organization", details.Organization);
                Add("Street", details.Street);
                Add("Locality", details.PostalCode + " " + details.Locality);
                Add("State", details.State);
                Add("Country", details.AddressCountry);
                Add("Phone", details.PhoneNumber);
                Add("Language", details.Language);
                Add("Mandator", details.Mandator);
                Add("TimeZone", details.TimeZoneId);
            });
        }

        /// <summary>
        /// Every field gets a row, even one whose value is null or empty.
        /// </summary>
        private void Add(string title, string value)
        {
            MenuItems.Add(new AccountDetailListItem { Title = title, SubTitle = value }.InitAsImageTitleSubTitleListItem<AccountDetailListItem>());
        }
    }

    /// <summary>
    /// One row of the account details.
    /// </summary>
    public class AccountDetailListItem : BaseListItem, ICustomBaseListItem<NoCustomDataTemplate>
    {
        private string _title;
        private string _subTitle;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string SubTitle
        {
            get => _subTitle;
            set => SetProperty(ref _subTitle, value);
        }

        /// <summary>
        /// Neither IconSource nor CustomListItemKey is set by AccountDetailsViewModel.
        /// </summary>
        public string IconSource { get; set; }

        public NoCustomDataTemplate CustomListItemKey { get; set; }
    }
}
