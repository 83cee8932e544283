/*
 * Loads contact data and rebuilds a bindable list of contact rows from it. The loader first asks
 * the manager to refresh the data if needed, then reads it, copies the phone and email values into
 * properties, and replaces every row on the main thread: one section header followed by the
 * entries that have something to show. If loading fails, the list is replaced by a single error
 * row instead. The abstract base owns the row collection and the localizer, and offers dialling
 * and mailing. Both of those ignore blank input and show a localized error when the platform call
 * throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using NormeBex.Contracts.MENU.Enums;
using NormeBex.Contracts.MENU.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helpers.Interfaces;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.View.Core.Styles;

namespace NormeBex.View.ViewModel.MENU
{
    /// <summary>
    /// The contact list of the standard editions, filled from the contact data of the service:
    /// service phone and hotline, service request, internal sales, agent and company.
    /// </summary>
    public class ContactViewModel : ContactViewModelBase
    {
        private readonly IContactDataManager _contactDataManager;

        public ContactViewModel(IContactDataManager contactDataManager, ILocalizationManager localizer, IPlatformSpecifics platformSpecifics, IProgressHud progressHud)
            : base(localizer, platformSpecifics, progressHud)
        {
            _contactDataManager = contactDataManager;
        }

        public string ServicePhone { get; private set; }
        public string ServiceHotline { get; private set; }
        public string InternalSalesPhone { get; private set; }
        public string InternalSalesEmail { get; private set; }
        public string AgentPhone { get; private set; }
        public string AgentEmail { get; private set; }
        public string CompanyPhone { get; private set; }
        public string CompanyEmail { get; private set; }

        public async Task LoadContactDataIfRequired()
        {
            try
            {
                // The refresh has to finish before the read so the read sees the refreshed data.
                // ConfigureAwait(false) lets the rest of the method run off the UI thread.
                await _contactDataManager.ReloadContactDataIfRequiredAsync().ConfigureAwait(false);
                var data = await _contactDataManager.GetContactData().ConfigureAwait(false);

                // If data is null, every property stays null and only the section header and the
                // "Service request" row survive the filter in AddEntry.
                ServicePhone = data?.Service?.ServicePhone;
                ServiceHotline = data?.Service?.ServiceHotline;
                InternalSalesPhone = data?.InternalSales?.Phone;
                InternalSalesEmail = data?.InternalSales?.Email;
                AgentPhone = data?.Agent?.Phone;
                AgentEmail = data?.Agent?.Email;
                CompanyPhone = data?.Company?.Phone;
                CompanyEmail = data?.Company?.Email;

                // MenuItems is an observable collection that the UI can observe, so it is rebuilt
                // on the main thread rather than on the thread the await resumed on.
                Device.BeginInvokeOnMainThread(() =>
                {
                    MenuItems.Clear();
                    AddSection(Localizer.GetRessource("UserE_sId_220628_081304"));
                    AddEntry(ContactItemType.Service, data?.Service?.ServicePhoneDescription ?? "Service", ServicePhone, JalvaVioIcon.ContactPhone);
                    AddEntry(ContactItemType.Hotline, "Hotline", ServiceHotline, JalvaVioIcon.Phone);
                    // always is true here, so this row is added with no subtitle and does not
                    // depend on the loaded data.
                    AddEntry(ContactItemType.CROHotline, "Service request", null, JalvaVioIcon.ContactMail, true);
                    AddEntry(ContactItemType.InternalSales, data?.InternalSales?.Name, InternalSalesPhone, JalvaVioIcon.ContactPhone);
                    AddEntry(ContactItemType.Salesman1, data?.Agent?.Name, AgentPhone, JalvaVioIcon.ContactPhone);
                    AddEntry(ContactItemType.CompanyPhone, data?.Company?.Name, CompanyPhone, JalvaVioIcon.ContactPhone);
                });
            }
            catch (Exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MenuItems.Clear();
                    MenuItems.Add(new ContactItem { Title = Localizer.GetRessource("Kopf_sId_171018_23") }.InitAsErrorListItem<ContactItem>());
                });
            }
        }

        /// <summary>
        /// A row is added only when both title and subtitle are non-blank, unless always is set.
        /// For example, an agent name with an empty phone number is dropped. The type is kept in
        /// CustomListItemKey, and every entry gets the same glyph colour.
        /// </summary>
        private void AddEntry(ContactItemType type, string title, string subTitle, string glyph, bool always = false)
        {
            if (!always && (string.IsNullOrWhiteSpace(title) || string.IsNullOrWhiteSpace(subTitle)))
            {
                return;
            }

            MenuItems.Add(new ContactItem
            {
                Title = title,
                SubTitle = subTitle,
                GlyphCode = glyph,
                GlyphColor = ZalvarenColors.MainMenuContactColor,
                CustomListItemKey = type
            }.InitAsGlyphTitleSubTitleListItem<ContactItem>());
        }
    }

    /// <summary>
    /// What both contact lists share: the rows, and dialling or mailing a contact.
    /// </summary>
    public abstract class ContactViewModelBase : ViewModelBase
    {
        private readonly IPlatformSpecifics _platformSpecifics;
        private readonly IProgressHud _progressHud;

        protected ContactViewModelBase(ILocalizationManager localizer, IPlatformSpecifics platformSpecifics, IProgressHud progressHud)
        {
            Localizer = localizer;
            _platformSpecifics = platformSpecifics;
            _progressHud = progressHud;
        }

        protected ILocalizationManager Localizer { get; }

        /// <summary>
        /// The collection is created once and is get-only, so callers clear and refill it rather
        /// than replacing it.
        /// </summary>
        public ObservableCollection<ContactItem> MenuItems { get; } = new ObservableCollection<ContactItem>();

        /// <summary>
        /// A blank number returns without any feedback. A throwing dialer shows a localized error
        /// with a duration value of 3000.
        /// </summary>
        public void Dial(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                return;

            try
            {
                _platformSpecifics.PhoneDialer_Open(number);
            }
            catch
            {
                _progressHud.ShowError(Localizer.GetRessource("DevC_sId_171018_187"), 3000);
            }
        }

        public async Task SendMail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return;

            // The compose call is awaited inside the try, so a failure of the asynchronous call is
            // caught here too.
            try
            {
                // The message carries only the recipient. No subject or body is set.
                await _platformSpecifics.Email_ComposeWithoutAttachmentsAsync(new EmailMessage { To = { email } });
            }
            catch
            {
                _progressHud.ShowError(Localizer.GetRessource("DevC_sId_171018_187"), 3000);
            }
        }

        /// <summary>
        /// Adds a header row with only a title and no CustomListItemKey.
        /// </summary>
        protected void AddSection(string title)
        {
            MenuItems.Add(new ContactItem { Title = title }.InitAsSectionListItem<ContactItem>());
        }
    }
}
