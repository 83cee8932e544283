/*
 * Answers whether a key sync is needed, with Success, an error status whose only value is None,
 * and an error message.
 */
using Tools.Service.Contract.KeySync.Enums;

namespace Tools.Service.Contract.KeySync
{
    public class IsKeySyncRequiredResponse
    {
        public KeySyncErrorStatus KeySyncErrorStatus { get; set; }
        public bool IsKeySyncRequired { get; set; }
        public string ErrorMessage { get; set; }
        public bool Success { get; set; }
    }
}
