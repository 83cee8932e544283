/*
 * Holds the app-wide string constants for storage keys and message names, the service recording
 * retention period, document name prefixes, and the list of languages the app offers. The nested
 * classes group keys by where they are used: key-value store, key ring, user data and messaging.
 * Almost every value is a public static field rather than const or readonly, so any code can
 * reassign it at run time, while the expression-bodied properties always return the same literal.
 * The keys share one reverse-domain prefix and differ only in their trailing segments.
 */
using Zalvaren.App.Core.Localization;
using System.Collections.Generic;

namespace Zalvaren.App.Core.Constants
{
    public static class NormeBexConstants
    {
        #region  Nested Types

        /// <summary>
        /// Keys for values kept in the key-value store. IKeyValueStore finds entries only by these
        /// exact strings, so changing one leaves data saved under the old text unreachable.
        /// </summary>
        public static class KeyValueStore
        {
            public static string UnitIndex = "com.zalvaren.tools.keyvalue.unitindex";
            public static string ContactData = "com.zalvaren.tools.keyvalue.contact.data";
            public static string ConfigurationInfos = "com.zalvaren.tools.keyvalue.configuration.infos";
        }

        /// <summary>
        /// Keys for the key ring storage container, its authorization preference and its sync
        /// state; as with the other key groups, stored values are found only by these exact
        /// strings.
        /// </summary>
        public static class KeyRingStorage
        {
            public static string KeyRingStorageContainerKey = "com.zalvaren.tools.key.ring.storage.container.key";
            public static string SaveAuthorizationPreferenceKey = "com.zalvaren.tools.key.ring.save.authorization.preference.key";
            public static string LastKeySyncDateKey = "com.zalvaren.tools.key.ring.last.key.sync.date";
            public static string IsAccountKeyItemSyncActiveKey = "com.zalvaren.tools.key.ring.is.account.key.item.sync.active.key";
            public static string IsDeviceDataSyncActiveKey = "com.zalvaren.tools.key.ring.is.device.data.sync.active.key";
        }

        public static class ServiceRecording
        {
            public static double RetentionPeriod_Days = 30.0;
        }

        #endregion

        /// <summary>
        /// Both values are file-name prefixes ending in an underscore, not complete URIs, and the
        /// terms-of-use prefix already includes a version segment.
        /// </summary>
        public static string TermsOfuseBaseUri => "TermsOfUseV_1_0_";
        public static string DataProtectionNotesBaseUri => "DataProtectionNotes_";

        public static string DemoDeviceNetwork => "Demo";

        /// <summary>
        /// Languages offered by the app. Like the other fields this list is mutable, so an Add or
        /// Remove anywhere changes it for every reader.
        /// </summary>
        public static List<LanguageDescription> SupportedLanguages = new List<LanguageDescription>
        {
            new LanguageDescription
            {
                // LocaleId is one numeric ID, while CompatibleLocaleId is a comma-separated list
                // of IDs held as a string. The primary ID is not always first in that list: for
                // de, 0x0407 is 1031 and leads its list, but for zh, 0x0804 is 2052, the second
                // entry. Some entries write LocaleId in hex and others in decimal; both are plain
                // integers.
                ShortName = "de",
                LocaleId = 0x0407,
                Name = "Deutsch",
              CompatibleLocaleId = "1031,2055,3079,4103,5127"
            },
            new LanguageDescription
            {
                ShortName = "en",
                LocaleId = 0x0409,
                Name = "English",
                CompatibleLocaleId = "1033,2057,3081,4105,5129,6153,7177,8201,9225,10249,11273,12297,13321,14345,15369,16393,17417,18441"
            },
            new LanguageDescription
            {
                ShortName = "fr",
                LocaleId = 0x040C,
                Name = "Français",
                CompatibleLocaleId = "1036,2060,3084,4108,5132,6156,7180,8204,9228,10252,11276,12300,13324,14348,15372,58380"
            },
            new LanguageDescription
            {
                ShortName = "it",
                LocaleId = 1040,
                Name = "Italiano",
                CompatibleLocaleId= "1040,2064"
            },
            new LanguageDescription
            {
                ShortName = "nl",
                LocaleId = 1043,
                Name = "Nederlands",
                CompatibleLocaleId= "1043,2067"
            },
            new LanguageDescription
            {
                ShortName = "es",
                LocaleId = 0x040A,
                Name = "Español",
                CompatibleLocaleId = "1034,2058,3082,4106,5130,6154,7178,8202,9226,10250,11274,12298,13322,14346,15370,16394,17418,18442,19466,20490,21514,22538"
            },
            new LanguageDescription
            {
                ShortName = "pt",
                LocaleId = 0x0816,
                Name = "Portugoese",
                CompatibleLocaleId = "2070,1046"
            },
            new LanguageDescription
            {
                ShortName = "ru",
                LocaleId = 1049,
                Name = "Pycckuu",
                CompatibleLocaleId= "1049,2073"
            },
            new LanguageDescription
            {
                ShortName = "zh",
                LocaleId = 0x0804,
                Name = "中文",
                CompatibleLocaleId = "1028,2052,3076,4100,5124"
            },
            new LanguageDescription
            {
                ShortName = "tr",
                LocaleId = 1055,
                Name = "Türkçe",
                CompatibleLocaleId="1055"
            },
            new LanguageDescription
            {
                ShortName = "cs",
                LocaleId = 1029,
                Name = "Čeština",
                CompatibleLocaleId="1029"
            },
            new LanguageDescription
            {
                ShortName = "ja",
                LocaleId = 1041,
                Name = "日本語",
                CompatibleLocaleId="1041"
            },
            new LanguageDescription
            {
                ShortName = "ko",
                LocaleId = 1042,
                Name = "한국어",
                CompatibleLocaleId="1042"
            },
            new LanguageDescription
            {
                ShortName = "pl",
                LocaleId = 1045,
                Name = "Polski",
                CompatibleLocaleId="1045"
            },
        };

        /// <summary>
        /// Keys for per-user values: account identity, device state, policies, sync dates, service
        /// recording state and sign-in data.
        /// </summary>
        public static class User
        {
            public static string Email = "com.zalvaren.tools.user.email";
            public static string Password = "com.zalvaren.tools.user.password";
            public static string IsAccountValidated = "com.zalvaren.tools.user.is.account.validated";
            public static string KnownDeviceIdentifier = "com.zalvaren.tools.user.known.device.identifier";
            public static string Policies = "com.zalvaren.tools.user.policies";
            public static string LatestUsedSensor = "com.zalvaren.tools.user.latest.used.sensor";
            public static string LatestMyZalvarenSynchronisationDate = "com.zalvaren.tools.user.latest.my.zalvaren.synchronisation.date";
            public static string ServiceRecordingStatus = "com.zalvaren.tools.user.service.recording.status";

            /// <summary>
            /// Separate keys for the access token, its expiration and the refresh token, the same
            /// three values that ClientCredentials carries.
            /// </summary>
            public static string AccessTokenKey = "com.zalvaren.tools.user.auth.accesstoken";
            public static string AccessTokenExpirationKey = "com.zalvaren.tools.user.auth.accesstokenexpiration";
            public static string RefreshTokenKey = "com.zalvaren.tools.user.auth.refreshtoken";
            public static string IsDeviceKnown = "com.zalvaren.tools.user.is.device.known";
            public static string SingleSignInKey = "com.zalvaren.tools.user.single.sign.in.key";
        }

        /// <summary>
        /// Names of messages passed between parts of the app; senders and subscribers meet only
        /// when they use the same string.
        /// </summary>
        public static class Messages
        {
            public static string SerialNumberSuccess =
                "com.zalvaren.tools.messaging.center.serial.number.success";

            public static string AutomaticUserLoginDidFailed =
                "com.zalvaren.tools.messages.automatic.user.login.did.failed";

            public static string KeyRingStorageChanged =
                "com.zalvaren.tools.messages.key.ring.storage.changed";
          
            public static string CaptureStillPictureFinished =
                "com.zalvaren.tools.messages.capture.still.picture.finished";

            public static string SilDeviceLocked =
                "com.zalvaren.tools.messages.sil.device.locked";

            public static string BackupCreated =
                "com.zalvaren.tools.messages.backup.created";

            public static string BackupCreationError =
                "com.zalvaren.tools.messages.backup.creation.error";

            /// <summary>
            /// The string ends in service.recording.stopped, so code that matches by literal text
            /// must use that value, not text built from this field's name.
            /// </summary>
            public static string IsServiceRecordingActive =
                "com.zalvaren.tools.messages.service.recording.stopped";

            /// <summary>
            /// Empty class with no members, so it carries no data of its own.
            /// </summary>
            public class IsServiceRecordingActiveMessage
            {
            }
        }

        /// <summary>
        /// Messaging center names under their older grouping; each is the same string as in
        /// Messages, so either name reaches the same subscribers.
        /// </summary>
        public static class MessagingCenter
        {
            /// <summary>
            /// Copied once when this class is initialized. Because neither field is readonly, a
            /// later assignment to Messages.KeyRingStorageChanged is not seen here, and the reverse
            /// also holds.
            /// </summary>
            public static string KeyRingStorageChanged = Messages.KeyRingStorageChanged;
        }
    }
}
