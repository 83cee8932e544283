// Stands in for the Android head's Localize: language, region and date formats from the desktop's culture.
using System;
using System.Globalization;
using System.Linq;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Localization;

namespace JalvaVio.App.Host.Start
{
    public class HostLocalize : ILocalize
    {
        private const string DefaultLetterIsoLanguageName = "en";
        private readonly string _twoLetterIsoLanguageName;
        private readonly string _twoLetterIsoRegionName = "US";

        public HostLocalize()
        {
            var culture = CultureInfo.CurrentUICulture;
            _twoLetterIsoLanguageName = culture.TwoLetterISOLanguageName == "iv" ? DefaultLetterIsoLanguageName : culture.TwoLetterISOLanguageName;
            var parts = culture.Name.Split('-');
            if (parts.Length > 1 && parts[1].Length == 2)
                _twoLetterIsoRegionName = parts[1];
        }

        public string GetSupportedCurrentTwoLetterIsoLanguageName() =>
            NormeBexConstants.SupportedLanguages.Any(item => item.ShortName == _twoLetterIsoLanguageName) ? _twoLetterIsoLanguageName : DefaultLetterIsoLanguageName;

        public string GetSupportedTermsOfUseTwoLetterIsoLanguageName() => GetSupportedCurrentTwoLetterIsoLanguageName();

        public string GetSupportedDataProtectionNotesTwoLetterIsoLanguageName() =>
            _twoLetterIsoLanguageName == "de" ? "de" : DefaultLetterIsoLanguageName;

        public string GetCurrentTwoLetterIsoLanguageName() => _twoLetterIsoLanguageName;

        public string GetCurrentTwoLetterIsoRegionName() => _twoLetterIsoRegionName;

        public string ConvertToDeviceLongDateFormat(DateTime inputDateTime) =>
            inputDateTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern, CultureInfo.CurrentCulture);

        public string ConvertToDeviceTimeFormat(DateTime inputDateTime) =>
            inputDateTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, CultureInfo.CurrentCulture);
    }
}
