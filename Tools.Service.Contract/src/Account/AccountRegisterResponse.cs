/*
 * Registration outcome: Success, plus the refusal reason, which is None (0) unless set.
 */
using Tools.Service.Contract.Account.Enums;

namespace Tools.Service.Contract.Account
{
    public class AccountRegisterResponse
    {
        public bool Success { get; set; }
        public AccountRegisterError AccountRegisterError { get; set; }
    }
}
