/*
 * Reloads the labeler's phone number, e-mail address and web address, and turns each non-blank
 * value into a contact row in the base class's MenuItems. The three values are kept in fields, so
 * Dial, SendMail and OpenWebSite act on the same values the rows show. LoadContactData must have
 * run before those fields hold anything.
 */
using System;
using System.Threading.Tasks;
using JalvaVio.App.Core.ServiceHelper;
using NormeBex.Contracts.MENU.Enums;
using NormeBex.Contracts.MENU.Models;
using Xamarin.Forms;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.Styles;

namespace NormeBex.View.ViewModel.MENU
{
    /// <summary>
    /// The contact list of the labeler editions: one phone, one e-mail and one web site.
    /// </summary>
    public class PrivateLabelerContactViewModel : ContactViewModelBase
    {
        private readonly IContactDataManager _contactDataManager;
        private readonly IPlatformSpecifics _platformSpecifics;
        private string _phone;
        private string _email;
        private string _webSite;

        public PrivateLabelerContactViewModel(IContactDataManager contactDataManager, ILocalizationManager localizer, IPlatformSpecifics platformSpecifics, IProgressHud progressHud)
            : base(localizer, platformSpecifics, progressHud)
        {
            _contactDataManager = contactDataManager;
            _platformSpecifics = platformSpecifics;
        }

        public async Task LoadContactData()
        {
            // Loaded anew at each opening, so that the data follow the labeler selected since.
            await _contactDataManager.ReloadContactData().ConfigureAwait(false);

            // The three reads run one after another, after the reload has finished. The fields are
            // set off the main thread; the list itself is changed only inside the main-thread
            // block below.
            _phone = await _contactDataManager.GetPhone().ConfigureAwait(false);
            _email = await _contactDataManager.GetEmail().ConfigureAwait(false);
            _webSite = await _contactDataManager.GetWebSiteUrl().ConfigureAwait(false);

            Device.BeginInvokeOnMainThread(() =>
            {
                // Clearing first makes a repeated load replace the rows instead of adding to them.
                MenuItems.Clear();
                AddEntry(ContactItemType.Phone, _phone, JalvaVioIcon.ContactPhone);
                AddEntry(ContactItemType.Mail, _email, JalvaVioIcon.ContactMail);
                AddEntry(ContactItemType.Website, _webSite, JalvaVioIcon.ContactWeb);
            });
        }

        public void Dial() => Dial(_phone);

        public Task SendMail() => SendMail(_email);

        public async Task OpenWebSite()
        {
            // A blank or not-yet-loaded address does nothing. A non-blank value goes to new Uri,
            // which needs an absolute address.
            if (string.IsNullOrWhiteSpace(_webSite))
                return;

            await _platformSpecifics.Launcher_OpenAsync(new Uri(_webSite));
        }

        /// <summary>
        /// A blank value adds no row, so the list holds anywhere from zero to three entries, always
        /// in the order phone, mail, website. CustomListItemKey carries the row's ContactItemType.
        /// </summary>
        private void AddEntry(ContactItemType type, string value, string glyph)
        {
            if (string.IsNullOrWhiteSpace(value))
                return;

            MenuItems.Add(new ContactItem
            {
                Title = value,
                GlyphCode = glyph,
                GlyphColor = ZalvarenColors.MainMenuContactColor,
                CustomListItemKey = type
            }.InitAsGlyphTitleSubTitleListItem<ContactItem>());
        }
    }
}
