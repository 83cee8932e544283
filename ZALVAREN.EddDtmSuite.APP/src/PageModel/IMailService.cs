namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Hands a mail with one attachment to the platform.
    /// </summary>
    public interface IMailService
    {
        void SendMail(string subject, string message, string attachmentFileName, string attachmentData, string mailAddress);
    }
}
