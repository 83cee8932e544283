/*
 * Holds the string constants shared across the app: the language codes the app and its terms of
 * use support, a terms-of-use prefix, the demo network name, and the key strings used for user
 * data, messaging-center notifications, key-value store entries and key-ring storage items. Each
 * list getter builds a new list on every read, so a caller can change the returned list without
 * affecting later reads.
 */
using System.Collections.Generic;

namespace JalvaVio.App.Core.Constants
{
    public static class NormeBexConstants
    {
        /// <summary>
        /// Ten two-letter language codes.
        /// </summary>
        public static List<string> AllSupportedAppLanguages
        {
            get
            {
                return new List<string>()
                {
                    "de",
                    "en",
                    "fr",
                    "es",
                    "nl",
                    "pt",
                    "it",
                    "ru",
                    "zh",
                    "tr"
                };
            }
        }
        /// <summary>
        /// Only five of the ten app languages appear here, so a language can be supported by the
        /// app and still be missing from this list.
        /// </summary>
        public static List<string> AllSupportedTermsOfUseLanguages
        {
            get
            {
                return new List<string>()
                {
                    "de",
                    "en",
                    "fr",
                    "es",
                    "nl"
                };
            }
        }

        /// <summary>
        /// Ends in an underscore, so a suffix can be appended directly.
        /// </summary>
        public static string TermsOfuseBaseUri
        {
            get { return "TermsOfUseV_1_0_"; }
        }

        public static string DemoDeviceNetwork
        {
            get { return "Demo"; }
        }

        /// <summary>
        /// AccountStoreManager saves Email and IsAccountValidated in the plain key-value store, and
        /// Password and KnownDeviceIdentifier in the secure store.
        /// </summary>
        public static class User
        {
            public static string Password = "com.zalvaren.tools.user.password";
            public static string Email = "com.zalvaren.tools.user.email";
            public static string KnownDeviceIdentifier = "com.zalvaren.tools.user.known.device.identifier";
            public static string IsAccountValidated = "com.zalvaren.tools.user.is.account.validated";
        }

        public static class MessagingCenter
        {
            public static string SerialNumberSuccess = "com.zalvaren.tools.messaging.center.serial.number.success";
            public static string AutomaticUserLoginDidFailed = "com.zalvaren.tools.messaging.center.automatic.user.login.did.failed";
            public static string KeyRingStorageChanged = "com.zalvaren.tools.messaging.center.key.ring.storage.changed";
            public static string CaptureStillPictureFinished = "com.zalvaren.tools.messaging.center.capture.still.picture.finished";
        }

        /// <summary>
        /// ConfigurationInfos is the single key under which ConfigurationFilesManager keeps its
        /// whole list of ConfigurationInfo records.
        /// </summary>
        public static class KeyValueStore
        {
            public static string UnitIndex = "com.zalvaren.tools.keyvalue.unitindex";
            public static string ConfigurationInfos = "com.zalvaren.tools.keyvalue.configuration.infos";
        }

        public static class KeyRingStorage
        {
            public static string KeyRingStorageContainerKey = "com.zalvaren.tools.key.ring.storage.container.key";
            public static string SaveAuthorizationPreferenceKey = "com.zalvaren.tools.key.ring.save.authorization.preference.key";
            public static string LastKeySyncDateKey = "com.zalvaren.tools.key.ring.last.key.sync.date";
            public static string IsAccountKeyItemSyncActiveKey = "com.zalvaren.tools.key.ring.is.account.key.item.sync.active.key";
        }
    }
}
