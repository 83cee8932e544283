/*
 * Android implementations of platform actions: opening a URI, composing an email, opening the
 * phone dialer and measuring text width. Each launching method builds an Intent and starts it from
 * the application context with ClearTop and NewTask flags, returning without waiting for the
 * started activity. Email intents are assembled by CreateIntent from the message fields; dialing
 * first checks through IsSupported that some activity can handle a dial intent, then formats the
 * number by API level before building the final tel: intent.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Nfc;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Telephony;
using Android.Views.InputMethods;
using Android.Widget;
using Framework.Common.Logging.Contract;
using Java.Net;
using Java.Util;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Logging;
using Xamarin.Essentials;
using Uri = Android.Net.Uri;
using Java.Lang;
using Android.App.Usage;
using Android.Companion;

namespace JalvaVio.App.Droid.Plugins
{
    public class PlatformSpecifics : IPlatformSpecifics
    {
        private IAppEventLogger _logger;

        const string MimeTypes_EmailMessage = "message/rfc822";

        /// <summary>
        /// HasApiLevelN is the API 24 case of the general check below.
        /// </summary>
        bool HasApiLevelN => Build.VERSION.SdkInt >= BuildVersionCodes.N;
        bool HasApiLevel(BuildVersionCodes versionCode) => Build.VERSION.SdkInt >= versionCode;

        /// <summary>
        /// True on API 33 (Tiramisu) and above.
        /// </summary>
        public bool UseCompanionDevice => HasApiLevel(BuildVersionCodes.Tiramisu);


        /// <summary>
        /// NewTask is needed because the activity is started from the application context, not an
        /// Activity; the returned task is already complete.
        /// </summary>
        public System.Threading.Tasks.Task Launcher_OpenAsync(System.Uri uri)
        {
            var intent = new Intent(Intent.ActionView, Uri.Parse(uri.OriginalString));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            Platform.AppContext.StartActivity(intent);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task Email_ComposeWithoutAttachmentsAsync(EmailMessage message)
        {
            var intent = CreateIntent(message);
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            Platform.AppContext.StartActivity(intent);
            // Completes with true as soon as the intent is started, whether or not an email is
            // then sent.
            return System.Threading.Tasks.Task.FromResult(true);
        }

        Intent CreateIntent(EmailMessage message)
        {
            string action;
            // The count is nullable: a null message or null Attachments gives null, which matches
            // neither case and selects ActionSendMultiple, as do two or more attachments.
            switch (message?.Attachments?.Count)
            {
                case 0:
                    action = Intent.ActionSendto;
                    break;
                case 1:
                    action = Intent.ActionSend;
                    break;
                default:
                    action = Intent.ActionSendMultiple;
                    break;
            }

            var intent = new Intent(action);
            // Only the ActionSendto form uses a mailto: URI; the send forms declare the
            // message/rfc822 type instead.
            if (action == Intent.ActionSendto)
            {
                intent.SetData(Uri.Parse("mailto:"));
            }
            else
            {
                intent.SetType(MimeTypes_EmailMessage);
            }

            if (!string.IsNullOrEmpty(message?.Body))
            {
                // HTML bodies become a styled ISpanned; API 24 and above uses the
                // FromHtmlOptions.ModeLegacy overload, older versions the single-argument one.
                if (message.BodyFormat == EmailBodyFormat.Html)
                {
                    ISpanned html;
                    if (HasApiLevelN)
                    {
                        html = Html.FromHtml(message.Body, FromHtmlOptions.ModeLegacy);
                    }
                    else
                    {
                        html = Html.FromHtml(message.Body);
                    }

                    intent.PutExtra(Intent.ExtraText, html);
                }
                else
                {
                    intent.PutExtra(Intent.ExtraText, message.Body);
                }
            }

            if (!string.IsNullOrEmpty(message?.Subject))
            {
                intent.PutExtra(Intent.ExtraSubject, message.Subject);
            }

            // Recipient lists are added only when non-empty, passed as string arrays.
            if (message?.To?.Count > 0)
            {
                intent.PutExtra(Intent.ExtraEmail, message.To.ToArray());
            }

            if (message?.Cc?.Count > 0)
            {
                intent.PutExtra(Intent.ExtraCc, message.Cc.ToArray());
            }

            if (message?.Bcc?.Count > 0)
            {
                intent.PutExtra(Intent.ExtraBcc, message.Bcc.ToArray());
            }

            return intent;
        }

        const string intentCheck = "00000000000";

        /// <summary>
        /// Resolves a dial intent for the fixed intentCheck number against the package manager;
        /// true only when some activity can handle it.
        /// </summary>
        bool IsSupported
        {
            get
            {
                var intent = ResolveDialIntent(intentCheck);

                var activity = intent.ResolveActivity(Android.App.Application.Context.PackageManager);
                return activity != null;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for null, empty or whitespace input and
        /// FeatureNotSupportedException when no dialer resolves, before any formatting.
        /// </summary>
        public void PhoneDialer_Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException(nameof(number));
            }

            if (!IsSupported)
            {
                throw new FeatureNotSupportedException();
            }

            var cleaned = number;

            if (HasApiLevelN)
            {
                // Formats for the device's format-locale country. If FormatNumber returns null,
                // cleaned keeps the number as given.
                cleaned = PhoneNumberUtils.FormatNumber(number, Locale.GetDefault(Locale.Category.Format).Country) ?? cleaned;
            }
            else if (HasApiLevel(BuildVersionCodes.L)) // 21
            {
                // API 21 to 23 uses the default locale's country; below 21 the country-less
                // overload is used.
                cleaned = PhoneNumberUtils.FormatNumber(number, Locale.Default.Country) ?? cleaned;
            }
            else
            {
                cleaned = PhoneNumberUtils.FormatNumber(number) ?? cleaned;
            }

            // Commas and semicolons are percent-encoded before the number goes into the tel: URI,
            // e.g. "123,4" becomes "123%2C4".
            if (cleaned.Contains(",") || cleaned.Contains(";"))
            {
                cleaned = URLEncoder.Encode(cleaned, "UTF-8") ?? cleaned;
            }

            var intent = ResolveDialIntent(cleaned);
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            Platform.AppContext.StartActivity(intent);
        }

        Intent ResolveDialIntent(string number)
        {
            var uri = Uri.Parse("tel:" + number);
            return new Intent(Intent.ActionDial, uri);
        }

        public double CalculateTextWidth(string text, string fontName = null, float fontSize = float.NaN,
            bool isBold = false)
        {
            var bounds = new Rect();

            // A throwaway TextView supplies the Paint; its typeface changes only when a font name
            // or bold is given, and a NaN size keeps the default text size.
            var textView = new TextView(Android.App.Application.Context);
            if (fontName != null || isBold)
            {
                textView.Typeface = Typeface.Create(fontName, isBold ? TypefaceStyle.Bold : TypefaceStyle.Normal);
            }

            if (!float.IsNaN(fontSize))
            {
                textView.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);
            }

            // Measured with the TextView paint, using the given font, size and bold flag when set.
            // Dividing by ScaledDensity gives scaled pixels, e.g. 90 px at density 3 gives 30.
            textView.Paint.GetTextBounds(text, 0, text.Length, bounds);
            int width = bounds.Width();

            return width / Android.Content.Res.Resources.System.DisplayMetrics.ScaledDensity;
          
        }
    }
}
