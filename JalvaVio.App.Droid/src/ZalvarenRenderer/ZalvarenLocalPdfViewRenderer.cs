/*
 * Shows a local PDF in a WebView using a pdfjs viewer that is unpacked into the cache directory.
 * On each new element it deletes cached pdfjs folders of other versions. If the current version's
 * folder is missing, it unpacks the matching zip from the app package. It then sets up the WebView
 * for local file scripts and loads viewer.html with the element's Uri as the file query parameter.
 */
using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Webkit;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.ZalvarenControls;
using FileSystem = Xamarin.Essentials.FileSystem;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ZalvarenLocalPdfView), typeof(ZalvarenLocalPdfViewRenderer))]

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    public class ZalvarenLocalPdfViewRenderer : WebViewRenderer
    {
        /// <summary>
        /// This value names both the cache folder, pdfjs-2.9.359, and the bundled archive. Changing
        /// it makes the next load delete the old folder and unpack the new archive.
        /// </summary>
        private const string CURRENT_PDFJS_VERSION = "2.9.359";
            
        public ZalvarenLocalPdfViewRenderer() : base(null)
        {
        }

        public ZalvarenLocalPdfViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var dir = Path.Combine(FileSystem.CacheDirectory, $"pdfjs-{CURRENT_PDFJS_VERSION}");

                // Matches every cache entry whose name starts with pdfjs except the current
                // folder. Each s is already a full path, and Path.Combine returns a rooted second
                // argument unchanged, so exactly that folder is deleted.
                var result = Directory.EnumerateDirectories(FileSystem.CacheDirectory)
                    .Where(d => Path.GetFileName(d).StartsWith("pdfjs") && d != dir);

                foreach (var s in result)
                {
                    Directory.Delete(Path.Combine(FileSystem.CacheDirectory, s), true);
                }
                
                // When the current branch id is 0, the folder is deleted every time, so the viewer
                // is unpacked fresh on each load.
                if (Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.BranchId == 0)
                {
                    if(Directory.Exists(dir))
                        Directory.Delete(dir, true);
                }

                // The folder is created before extraction. If extraction fails, the folder is
                // removed so a later attempt extracts again.
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                    
                    try
                    {
                        string filename = $"pdfjs-{CURRENT_PDFJS_VERSION}-dist.zip";
                        
                        // Android versions below 9 get the legacy build of the viewer archive.
                        if (Xamarin.Essentials.DeviceInfo.Version.Major < 9)
                        {
                            filename = $"pdfjs-{CURRENT_PDFJS_VERSION}-legacy-dist.zip";
                        }
                        
                        // .Result blocks the calling thread until the package file has been
                        // opened.
                        using (var stream = FileSystem.OpenAppPackageFileAsync(filename).Result)
                        {
                            Ioc.Current.GetInstance<ICompression>().Extract(stream, dir);
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debug.WriteLine(ex);
                        if (Directory.Exists(dir))
                            Directory.Delete(dir, true);
                    }
                }
                
                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.DomStorageEnabled = true;
                // Pages loaded from file URLs may read other file URLs but not content from any
                // origin, and mixed HTTP content is never allowed.
                Control.Settings.AllowUniversalAccessFromFileURLs = false;
                Control.Settings.AllowFileAccessFromFileURLs = true;
                Control.Settings.AllowFileAccess = true;
                Control.Settings.MixedContentMode = Android.Webkit.MixedContentHandling.NeverAllow;

                if (Element is ZalvarenLocalPdfView view)
                {
                
                    var url = $"file://{Path.Combine(dir, "web")}/viewer.html?file=file://{view.Uri}"; 
                    Control.LoadUrl(url);
                }
            }
        }
    }
}
