/*
 * Reads the device's Java default locale once, at construction, and splits it into a two-letter
 * language code and region code. The language is returned either as found or checked against the
 * app's or terms-of-use supported lists, with "en" as the fallback. The three formatting methods
 * share one helper that turns a DateTime into Unix milliseconds, then format a Java Date with the
 * current activity's short date, long date or time pattern, so that activity must already be
 * registered.
 */
using System;
using System.Linq;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using JalvaVio.App.Core.Constants;

namespace JalvaVio.App.Droid
{
    public class Localize : ILocalize
    {
        /// <summary>
        /// Unix epoch in UTC; subtracting it from a UTC value gives seconds since the epoch.
        /// </summary>
        private static readonly DateTime EpochDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private const string DefaultLetterIsoLanguageName = "en";
        private const string DefaultLetterIsoRegionName = "US";
        private readonly string _twoLetterIsoLanguageName;
        private readonly string _twoLetterIsoRegionName = DefaultLetterIsoRegionName;

        public Localize()
        {
            // Java locales use an underscore, e.g. "de_DE", which becomes "de-DE": characters 0–1
            // give "de" and 3–4 give "DE". A bare "de" is too short for a region and keeps "US".
            var cultureName = Java.Util.Locale.Default.ToString().Replace("_", "-");
            _twoLetterIsoLanguageName = cultureName.Substring(0, 2);
            if (cultureName.Length >= 5)
                _twoLetterIsoRegionName = cultureName.Substring(3, 2);
        }

        /// <summary>
        /// Android language names see https://android.googlesource.com/platform/frameworks/base/+/master/core/res/res/values/
        /// </summary>
        /// <returns>the current two letter Language iso name</returns>
        public string GetSupportedCurrentTwoLetterIsoLanguageName()
        {
            // Example: a device language "fr" is returned only if it is in the app language list;
            // otherwise the result is "en".
            if (NormeBexConstants.AllSupportedAppLanguages.Contains(_twoLetterIsoLanguageName))
                return _twoLetterIsoLanguageName;

            return DefaultLetterIsoLanguageName; 
        }

        public string GetSupportedTermsOfUseTwoLetterIsoLanguageName()
        {
            // This list is separate from the app languages, so the terms of use can fall back to
            // "en" while the app keeps the device language.
            if (NormeBexConstants.AllSupportedTermsOfUseLanguages.Contains(_twoLetterIsoLanguageName))
            {
                return _twoLetterIsoLanguageName;
            }

            return DefaultLetterIsoLanguageName; 
        }

        public string GetCurrentTwoLetterIsoLanguageName() => _twoLetterIsoLanguageName;

        public string GetCurrentTwoLetterIsoRegionName() => _twoLetterIsoRegionName;

        public string ConvertToDeviceShortDateFormat(DateTime inputDateTime)
        {
            //converting C# DateTime to Java DateTime is described here :http://docs.xamarin.com/guides/android/platform_features/working_with_dates_and_times  
            var dateFormatter = Android.Text.Format.DateFormat.GetDateFormat(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);

            // true requests milliseconds, the unit the Java Date constructor takes.
            var milliseconds = ConvertDateTimeToUnixTime(inputDateTime, true);

            if (!milliseconds.HasValue)
                return string.Empty;

            using (var date = new Java.Util.Date(milliseconds.Value))
            {
                return dateFormatter.Format(date);
            }
        }

        public string ConvertToDeviceLongDateFormat(DateTime inputDateTime)
        {
            //converting C# DateTime to Java DateTime is described here :http://docs.xamarin.com/guides/android/platform_features/working_with_dates_and_times  
            var dateFormatter = Android.Text.Format.DateFormat.GetLongDateFormat(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);

            var milliseconds = ConvertDateTimeToUnixTime(inputDateTime, true);

            if (!milliseconds.HasValue)
                return string.Empty;

            using (var date = new Java.Util.Date(milliseconds.Value))
            {
                return dateFormatter.Format(date);
            }
        }

        public string ConvertToDeviceTimeFormat(DateTime inputDateTime)
        {
            //converting C# DateTime to Java DateTime is described here :http://docs.xamarin.com/guides/android/platform_features/working_with_dates_and_times  
            var dateFormatter = Android.Text.Format.DateFormat.GetTimeFormat(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);

            var milliseconds = ConvertDateTimeToUnixTime(inputDateTime, true);

            if (!milliseconds.HasValue)
                return string.Empty;

            using (var date = new Java.Util.Date(milliseconds.Value))
            {
                return dateFormatter.Format(date);
            }
        }

        /// <summary>
        /// SpecifyKind overrides the input's Kind (Local by default), so even a UTC value is read
        /// as local time before ToUniversalTime. Convert.ToInt64 rounds the seconds half to even
        /// before the multiply: 2.5 s becomes 2, then 2000 ms, so the sub-second part is lost.
        /// </summary>
        private static long? ConvertDateTimeToUnixTime(DateTime? date, bool isDataRequiredInMilliSeconds = false, DateTimeKind dateTimeKind = DateTimeKind.Local)
        {
            var multiplier = isDataRequiredInMilliSeconds ? 1000 : 1;
            return date == null ? (long?)null : Convert.ToInt64((DateTime.SpecifyKind(date.Value, dateTimeKind).ToUniversalTime() - EpochDateTime).TotalSeconds) * multiplier;
        }
    }
}
