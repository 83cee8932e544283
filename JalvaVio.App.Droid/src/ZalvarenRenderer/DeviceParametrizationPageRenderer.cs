/*
 * Connects a ZalvarenContentPage's platform hooks to Android when the renderer gets its element.
 * OnSendMail builds and launches an e-mail chooser, SetEnableSleepMode controls whether the screen
 * stays on, and OnShowToast shows a short toast. The mail hook can attach a text payload: it
 * writes the text to a file under the app's external files folder and adds the file's URI as a
 * stream extra.
 */
using System;
using System.IO;
using Android.Content;
using Android.Net;
using Android.Widget;
using Java.IO;
using ZALVAREN.EddDtmSuite.APP;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    public class DeviceParametrizationPageRenderer : PageRenderer
    {
        public DeviceParametrizationPageRenderer() : base(null)
        {
        }

        public DeviceParametrizationPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            // The new element must be a ZalvarenContentPage, or the casts below throw. The hooks
            // are assigned on each element change and replace any earlier delegates.
            base.OnElementChanged(e);
            ((ZalvarenContentPage) e.NewElement).OnSendMail = delegate(string subject, string message,
                string attachmentFileName, string attachmentData, string mailAddress)
            {
                Intent mailIntent = new Intent(Intent.ActionSend);

                // The recipient is set only when an address is given; otherwise the intent carries
                // no recipient.
                if (!string.IsNullOrEmpty(mailAddress))
                {
                    mailIntent.PutExtra(Intent.ExtraEmail, new string[] {mailAddress});
                }
                
                mailIntent.PutExtra(Intent.ExtraSubject, subject);
                mailIntent.PutExtra(Intent.ExtraText, message);

                // The attachment is written to the app's external files folder under
                // ZalvarenExportFiles. If any step fails, a toast is shown and no e-mail is sent.
                if (!string.IsNullOrEmpty(attachmentData))
                {
                    Java.IO.File externalFilesDir = this.Context.GetExternalFilesDir(null);

                    string exportFolderPath = System.IO.Path.Combine(externalFilesDir.Path, "ZalvarenExportFiles");

                    if (!System.IO.Directory.Exists(exportFolderPath))
                    {
                        try
                        {
                            System.IO.Directory.CreateDirectory(exportFolderPath);
                        }
                        catch (Exception)
                        {
                            Toast.MakeText(Context, "File export failed", ToastLength.Short).Show();
                            return;
                        }
                    }

                    // If a file with the same name already exists, the FileWriter overwrites it.
                    Java.IO.File file = new Java.IO.File(System.IO.Path.Combine(exportFolderPath, attachmentFileName));
                    try
                    {
                        using (var writer = new BufferedWriter(new FileWriter(file)))
                        {
                            writer.Write(attachmentData);
                            writer.Flush();
                            writer.Close();
                        }

                        // Passing false for ownerOnly makes the file readable by every app, not
                        // just this one, so the app that receives the file URI can read it.
                        file.SetReadable(true, false);
                    }
                    catch (Exception)
                    {
                        Toast.MakeText(Context, "Export file failed", ToastLength.Short).Show();
                        return;
                    }

                    var uri = Android.Net.Uri.FromFile(file);
                    mailIntent.PutExtra(Intent.ExtraStream, uri);
                }

                // message/rfc822 is the MIME type of an e-mail message, and the chooser lists apps
                // that accept it.
                mailIntent.SetType("message/rfc822");
                Context.StartActivity(Intent.CreateChooser(mailIntent, "Email"));
            };

            ((ZalvarenContentPage) e.NewElement).SetEnableSleepMode = delegate(bool enabled)
            {
                // Sleep mode enabled means the screen may turn off, so KeepScreenOn is set to the
                // opposite value.
                this.KeepScreenOn = !enabled;
            };

            ((ZalvarenContentPage) e.NewElement).OnShowToast = delegate(string message)
            {
                Toast.MakeText(Context, message, ToastLength.Short).Show();
            };
        }
    }
}
