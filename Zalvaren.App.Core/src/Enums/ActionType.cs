namespace Zalvaren.App.Core.Enums
{
    /// <summary>
    /// Action codes sent to the web portal. The numbers are fixed by the portal, so existing values
    /// must not be renumbered. The hundreds digit follows ControllerType: 1xx Account, 3xx Policy,
    /// 4xx SerialNumber, 5xx DocumentDownload. Value 105 is unused.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Action ConfirmAccount
        /// </summary>
        ConfirmAccount = 100,

        /// <summary>
        /// Action ForgotPassword
        /// </summary>
        ForgotPassword = 101,

        /// <summary>
        /// Action GetSingleSignOnKey
        /// </summary>
        GetSingleSignOnKey = 102,

        /// <summary>
        /// Action RegisterAccount
        /// </summary>
        RegisterAccount = 103,

        /// <summary>
        /// Action ResetPassword
        /// </summary>
        ResetPassword = 104,

        /// <summary>
        /// Action GetRegisterAccountCommonData
        /// </summary>
        RegisterAccountCommonData = 106,

        /// <summary>
        /// Action LoginGuest
        /// </summary>
        LoginGuest = 107,

        /// <summary>
        /// Action ContactData
        /// </summary>
        ContactData = 108,

        /// <summary>
        /// Action CheckPolicy
        /// </summary>
        CheckPolicy = 300,

        /// <summary>
        /// Action GetSerialNumberInfo
        /// </summary>
        GetSerialNumberInfo = 400,

        /// <summary>
        /// Action GetDtmInfoBySerialNumber
        /// </summary>
        GetDtmInfoBySerialNumber = 401,

        /// <summary>
        /// Action GetCertificateBySerialNumber
        /// </summary>
        GetCertificateBySerialNumber = 402,

        /// <summary>
        /// Action GetSilReplacementFileBySerialNumber
        /// </summary>
        GetSilReplacementFileBySerialNumber = 403,

        /// <summary>
        /// Action GetAllFeatures
        /// </summary>
        GetAllFeatures = 404,               
        /// <summary>
        /// Action GetDocument
        /// </summary>
        GetDocument = 501,

        /// <summary>
        /// Action GetDocumentById
        /// </summary>
        GetDocumentById = 502
    }
}
