// Stands in for the Android head's PlatformSpecifics: no companion device, links and mails through the Xamarin.Essentials stand-in, no dialer.
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Zalvaren.App.Core.CrossPlatformPlugins;

namespace JalvaVio.App.Host.Start
{
    public class HostPlatformSpecifics : IPlatformSpecifics
    {
        public bool UseCompanionDevice => false;

        public Task Launcher_OpenAsync(Uri uri)
        {
            Device.OpenUri(uri);
            return Task.CompletedTask;
        }

        public Task Email_ComposeWithoutAttachmentsAsync(EmailMessage message) => Email.ComposeAsync(message);

        public void PhoneDialer_Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            throw new FeatureNotSupportedException("No phone dialer is available.");
        }

        // Nothing is drawn: the width is estimated from an average glyph width of 0.55 em at the default 14 sp.
        public double CalculateTextWidth(string text, string fontName = null, float fontSize = float.NaN, bool isBold = false) =>
            (text ?? string.Empty).Length * (float.IsNaN(fontSize) ? 14 : fontSize) * (isBold ? 0.6 : 0.55);
    }
}
