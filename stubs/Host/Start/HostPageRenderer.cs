// Stands in for the Android head's page renderer (JalvaVio.App.Droid's DeviceParametrizationPageRenderer): hands each shown app page the
// mail and sleep-mode members that the renderer sets on it.
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP;

namespace JalvaVio.App.Host.Start
{
    public static class HostPageRenderer
    {
        // The renderer view's KeepScreenOn: on while a shown page has switched sleep mode off.
        public static bool KeepScreenOn { get; private set; }

        public static void Render(Page page)
        {
            if (!(page is ZalvarenContentPage zalvarenPage))
                return;
            zalvarenPage.OnSendMail = SendMail;
            zalvarenPage.SetEnableSleepMode = enabled => KeepScreenOn = !enabled;
        }

        // As the renderer: the attachment is written into ZalvarenExportFiles under the app's files, and the mail with it
        // goes to the mail app, here the Email stand-in (the Outbox under the data folder).
        private static void SendMail(string subject, string message, string attachmentFileName, string attachmentData, string mailAddress)
        {
            var mail = new EmailMessage { Subject = subject, Body = message };
            if (!string.IsNullOrEmpty(mailAddress))
                mail.To.Add(mailAddress);
            if (!string.IsNullOrEmpty(attachmentData))
            {
                var folder = Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "ZalvarenExportFiles")).FullName;
                var path = Path.Combine(folder, attachmentFileName);
                File.WriteAllText(path, attachmentData);
                mail.Attachments.Add(new EmailAttachment(path));
            }

            Email.ComposeAsync(mail);
        }
    }
}
