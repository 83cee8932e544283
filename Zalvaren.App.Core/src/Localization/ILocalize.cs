using System;

namespace Zalvaren.App.Core.Localization
{
    /// <summary>
    /// Language, region and date formats of the device, given by the platform head.
    /// </summary>
    public interface ILocalize
    {
        string GetSupportedCurrentTwoLetterIsoLanguageName();

        string GetSupportedTermsOfUseTwoLetterIsoLanguageName();

        string GetSupportedDataProtectionNotesTwoLetterIsoLanguageName();

        string GetCurrentTwoLetterIsoLanguageName();

        string GetCurrentTwoLetterIsoRegionName();

        string ConvertToDeviceLongDateFormat(DateTime inputDateTime);

        string ConvertToDeviceTimeFormat(DateTime inputDateTime);
    }
}
