/*
 * Reads the device locale once at construction into a two-letter language code and region code,
 * and maps the language to one the app supports. It also formats DateTime values with the device's
 * own date and time patterns. The three formatting methods all turn the input into epoch
 * milliseconds through ConvertDateTimeToUnixTime and wrap that in a Java Date. They then pass it
 * to an Android DateFormat taken from the current activity.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Text.Format;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Localization;
using Locale = Java.Util.Locale;
using DateFormat = Java.Text.DateFormat;
using Plugin.CurrentActivity;
using Zalvaren.App.Core.Ioc;

namespace JalvaVio.App.Droid
{
    public class Localize : ILocalize
    {
        private static readonly DateTime EpochDateTime = new DateTime(1970, 1, 1);
        private const string DefaultLetterIsoLanguageName = "en";
        private const string DefaultLetterIsoRegionName = "US";
        private readonly string _twoLetterIsoLanguageName;
        /// <summary>
        /// Stays US unless the locale string has a region part.
        /// </summary>
        private readonly string _twoLetterIsoRegionName = DefaultLetterIsoRegionName;

        public Localize()
        {
            var androidLocale = Locale.Default;
            // Java locales print as language_REGION, for example de_DE, which becomes de-DE here.
            // Characters 0-1 then give de and, because the length is at least 5, characters 3-4
            // give DE; a plain de keeps the US region.
            var netLanguage = androidLocale.ToString().Replace("_", "-");

            _twoLetterIsoLanguageName = netLanguage.Substring(0, 2);

            if (netLanguage.Length >= 5)
            {
                _twoLetterIsoRegionName = netLanguage.Substring(3, 2);
            }
        }

        public string GetSupportedCurrentTwoLetterIsoLanguageName()
        {
            // Falls back to en whenever the device language has no ShortName match in
            // SupportedLanguages.
            return NormeBexConstants.SupportedLanguages.Any(item => item.ShortName == _twoLetterIsoLanguageName) ? _twoLetterIsoLanguageName : DefaultLetterIsoLanguageName;
        }

        public string GetSupportedTermsOfUseTwoLetterIsoLanguageName()
        {
            return NormeBexConstants.SupportedLanguages.Any(item => item.ShortName == _twoLetterIsoLanguageName) ? _twoLetterIsoLanguageName : DefaultLetterIsoLanguageName;
        }

        public string GetSupportedDataProtectionNotesTwoLetterIsoLanguageName()
        {
            // Only de and en pass through; any other language, for example fr, yields en.
            return (_twoLetterIsoLanguageName == "de")
                ? _twoLetterIsoLanguageName : (_twoLetterIsoLanguageName == DefaultLetterIsoLanguageName)
                ? _twoLetterIsoLanguageName : DefaultLetterIsoLanguageName;
        }

        public string GetCurrentTwoLetterIsoLanguageName()
        {
            return _twoLetterIsoLanguageName;
        }

        public string GetCurrentTwoLetterIsoRegionName()
        {
            return _twoLetterIsoRegionName;
        }

        public string ConvertToDeviceShortDateFormat(DateTime inputDateTime)
        {
            var dateFormat = Android.Text.Format.DateFormat.GetDateFormat(CrossCurrentActivity.Current.Activity);
            var unixTime = ConvertDateTimeToUnixTime(inputDateTime, isDataRequiredInMilliSeconds: true, dateTimeKind: DateTimeKind.Local);
            if (!unixTime.HasValue)
            {
                return string.Empty;
            }

            // Java Date takes epoch milliseconds, and the using block releases its Java peer once
            // formatting is done.
            using (var date = new Java.Util.Date(unixTime.Value))
            {
                return dateFormat.Format(date);
            }
        }

        public string ConvertToDeviceLongDateFormat(DateTime inputDateTime)
        {
            var dateFormat = Android.Text.Format.DateFormat.GetLongDateFormat(CrossCurrentActivity.Current.Activity);
            var unixTime = ConvertDateTimeToUnixTime(inputDateTime, isDataRequiredInMilliSeconds: true, dateTimeKind: DateTimeKind.Local);
            if (!unixTime.HasValue)
            {
                return string.Empty;
            }

            using (var date = new Java.Util.Date(unixTime.Value))
            {
                return dateFormat.Format(date);
            }
        }

        public string ConvertToDeviceTimeFormat(DateTime inputDateTime)
        {
            var dateTimeFormat = Android.Text.Format.DateFormat.GetTimeFormat(CrossCurrentActivity.Current.Activity);
            var unixTime = ConvertDateTimeToUnixTime(inputDateTime, isDataRequiredInMilliSeconds: true, dateTimeKind: DateTimeKind.Local);
            if (!unixTime.HasValue)
            {
                return string.Empty;
            }

            using (var date = new Java.Util.Date(unixTime.Value))
            {
                return dateTimeFormat.Format(date);
            }
        }

        /// <summary>
        /// Treats date as a wall-clock time of the given kind, converts it to UTC and subtracts
        /// 1970-01-01. It then rounds to whole seconds before scaling. For example, 1970-01-01
        /// 00:00:10.600 given as Utc with milliseconds requested becomes 11 seconds and so 11000,
        /// which loses the sub-second part. A null date yields null.
        /// </summary>
        private static long? ConvertDateTimeToUnixTime(
            DateTime? date,
            bool isDataRequiredInMilliSeconds = false,
            DateTimeKind dateTimeKind = DateTimeKind.Local
        )
        {
            var multiplier = isDataRequiredInMilliSeconds ? 1000 : 1;
            return date?.Ticks == null
                ? (long?)null
                : Convert.ToInt64((DateTime.SpecifyKind(date.Value, dateTimeKind).ToUniversalTime() - EpochDateTime)
                    .TotalSeconds) * multiplier;
        }
    }
}
