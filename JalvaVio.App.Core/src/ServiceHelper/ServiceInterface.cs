/*
 * Declares the URL-builder contract and the controller and action enums it takes.
 * ServiceUrlManager appends these enums as text, so the member names end up in the URL, and
 * renaming a member changes the requested path.
 */
using System;

namespace JalvaVio.App.Core.ServiceHelper
{
    public interface IServiceUrlManager
    {
        Uri GetUrlByAction(ControllerType controller, ActionType action);
        string GetBaseUrl();
    }
}

namespace JalvaVio.App.Core.ServiceHelper
{
    public enum ControllerType
    {
        Account = 1,
        Configuration = 2,
        Policy = 3,
        SerialNumber = 4,
        DocumentDownload = 5
    }

    /// <summary>
    /// The numbers are grouped in hundreds by controller, such as 1xx for Account and 4xx for
    /// SerialNumber.
    /// </summary>
    public enum ActionType
    {
        ConfirmAccount = 100,
        ForgotPassword = 101,
        GetSingleSignOnKey = 102,
        RegisterAccount = 103,
        ResetPassword = 104,
        RegisterAccountCommonData = 106,
        LoginGuest = 107,
        ContactData = 108,
        CheckPolicy = 300,
        GetSerialNumberInfo = 400,
        GetDtmInfoBySerialNumber = 401,
        GetCertificateBySerialNumber = 402,
        GetSilReplacementFileBySerialNumber = 403,
        GetDocument = 501,
        GetDocumentById = 502
    }
}
