// Stands in for Xamarin.Essentials.Email: a composed message is written with its attachments into the Outbox folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum EmailBodyFormat
    {
        PlainText,
        Html
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public EmailBodyFormat BodyFormat { get; set; }

        public List<string> To { get; set; } = new List<string>();

        public List<string> Cc { get; set; } = new List<string>();

        public List<string> Bcc { get; set; } = new List<string>();

        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            // Opens no mail composer in this stub. Attachments with the same FileName overwrite
            // each other in this folder.
            var folder = Path.Combine(Settings.SubFolder("Outbox"), "mail_" + DateTime.Now.Ticks);
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "message.txt"), new[]
            {
                "To: " + string.Join(", ", message.To ?? new List<string>()),
                "Cc: " + string.Join(", ", message.Cc ?? new List<string>()),
                "Bcc: " + string.Join(", ", message.Bcc ?? new List<string>()),
                "Subject: " + message.Subject,
                string.Empty,
                message.Body ?? string.Empty
            });
            foreach (var attachment in message.Attachments ?? new List<EmailAttachment>())
                File.Copy(attachment.FullPath, Path.Combine(folder, attachment.FileName), true);
            return Task.CompletedTask;
        }
    }
}
