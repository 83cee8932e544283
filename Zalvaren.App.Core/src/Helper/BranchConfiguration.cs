using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Zalvaren.App.Core.Enums;

namespace Zalvaren.App.Core.Helper
{
    /// <summary>
    /// Settings of the app's branch, read by AppConfiguration from the embedded
    /// AppConfiguration.json.
    /// </summary>
    public class BranchConfiguration
    {
        private SoftLabelerData _selectedSoftLabeler;

        public int BranchId { get; set; }

        public EnvironmentType EnvironmentType { get; set; }

        /// <summary>
        /// Base address of the app's cloud service, without a closing slash.
        /// </summary>
        public string ServiceBaseUrl { get; set; }

        public string WebConfiguratorBaseUrl { get; set; }

        /// <summary>
        /// Base address of the web site that GetWebSiteRedirectUrl points into, ending with a slash.
        /// </summary>
        public string WebSiteBaseUrl { get; set; }

        public OidcConfiguration OidcConfiguration { get; set; }

        /// <summary>
        /// Manufacturer ids of the Bluetooth devices the app lists.
        /// </summary>
        public ManufacturerIdPattern ManufacturerId { get; set; }

        /// <summary>
        /// Branding of the FullLabeler edition; null in the other editions.
        /// </summary>
        public FullLabelerData FullLabelerData { get; set; }

        /// <summary>
        /// The labeler data of the contact pages: the selected soft labeler's in the SoftLabelers
        /// edition, else that of the FullLabeler edition.
        /// </summary>
        public PrivateLabelerData PrivateLabelerData => EnvironmentType == EnvironmentType.SoftLabelers ? SelectedSoftLabeler : FullLabelerData;

        public List<SoftLabelerData> SoftLabelersData { get; set; } = new List<SoftLabelerData>();

        /// <summary>
        /// Setting it re-runs ColorsUpdater first, then raises SelectedSoftLabelerChanged.
        /// </summary>
        public SoftLabelerData SelectedSoftLabeler
        {
            get => _selectedSoftLabeler;
            set
            {
                _selectedSoftLabeler = value;
                ColorsUpdater?.Invoke();
                SelectedSoftLabelerChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedSoftLabelerChanged;

        [Newtonsoft.Json.JsonIgnore]
        public Action ColorsUpdater { get; set; }

        /// <summary>
        /// Address that leads into the web site's product catalog for the given region; with
        /// useSingleSignIn the site signs the user in with the stored single sign-in key.
        /// </summary>
        public string GetWebSiteRedirectUrl(string twoLetterIsoRegionName, bool useSingleSignIn)
        {
            return $"{WebSiteBaseUrl}api/sitecore/AppRedirect?target={WebSiteRedirectTarget.ProductCatalog}" +
                   $"&region={Uri.EscapeDataString(twoLetterIsoRegionName ?? string.Empty)}&singleSignIn={useSingleSignIn}";
        }
    }

    public class OidcConfiguration
    {
        public string Authority { get; set; }

        public string ClientId { get; set; }

        public string Scope { get; set; }

        public string RedirectUri { get; set; }

        public string LogoutRedirectUri { get; set; }
    }

    /// <summary>
    /// Regular expression over the decimal manufacturer id.
    /// </summary>
    public class ManufacturerIdPattern
    {
        public string RegEx { get; set; }

        public Regex ToRegex() => new Regex(RegEx ?? string.Empty);

        public bool Match(string manufacturerId) => manufacturerId != null && ToRegex().IsMatch(manufacturerId);

        public override string ToString() => RegEx;
    }
}
