using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Helper.Interfaces;

using ZALVAREN.EddDtmSuite.APP.Model.Interfaces;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using CyraRen;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Schnittstellenklasse der DTM Bibliothek
    /// für die myZalvaren Kommunikation
    /// </summary>
    public class MyZalvarenCommunication : MethodService<Object>
    {
        /// <summary>
        /// Replaced on every PrePageBackupAssist call, so Cancel only affects the most recent
        /// backup run.
        /// </summary>
        private CancellationTokenSource _cancelActivity;
        
        /// <summary>
        /// OnProgress wird von externen Konsumenten überschrieben
        /// 
        /// </summary>
        public Action<ProgressInformation> OnProgress { get; set; } 
        /// <summary>
        /// Gets a value indicating whether this instance is logged in my zalvaren.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is logged int my zalvaren.; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoggedInMyZalvaren
        {
            // Resolved from the IoC container on every read, so the value follows login changes
            // without caching.
            get => Ioc.Current.GetInstance<IAccountStoreManager>()
                .AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown();
        }

        /// <summary>
        /// cancel all methods is running in RunLoop
        /// </summary>
        public void Cancel()
        {
            // Before the first PrePageBackupAssist call there is nothing to cancel, and the call
            // does nothing.
            if (_cancelActivity != null)
            {
                _cancelActivity.Cancel();
            }
        }

        /// <summary>
        /// synchronisiert die Backup Einträge aus der Datenbank zum Server
        /// </summary>
        public static void SynchroniseMyZalvaren()
        {
            // Runs in the background and returns at once. Callers get no result and no exceptions
            // from the sync.
            Task.Run(async () =>
            {
                // braucht man eine Internetverbindung?
                if ( !Ioc.Current.GetInstance<IConnectivityManager>().IsConnected)
                    return;

                
                // wenn man angemeldet ist und die Sync-Einstellung nicht abgeschaltet wurde
                if (Ioc.Current.GetInstance<IAccountStoreManager>().AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown() &&
                    Ioc.Current.GetInstance<IAppConfiguration>().SynchroniseDeviceData)
                {
                    IAccountPermissionManager accountPermissionManager = Ioc.Current.GetInstance<IAccountPermissionManager>();
                    // The feature policy is checked after connectivity and login, so no server
                    // request is made when offline or logged out.
                    bool hasDataSystemService = await accountPermissionManager
                        .HasPolicyAsync(WebPolicy.FeatureDataSystemService)
                        .ConfigureAwait(false);

                    if (hasDataSystemService)
                    {
                        // Backups are synced before documents. A failure in the backup sync skips
                        // the document sync.
                        await Ioc.Current.GetInstance<Interfaces.IParameterBackupService>()
                            .SyncLocalBackupsToServerAsync().ConfigureAwait(false);

                        await Ioc.Current.GetInstance<IDocumentationService>()
                            .SyncDocumentsToServer().ConfigureAwait(false);
                    }
                }
            });
        }

        /// <summary>
        /// Exported methods are called by name through MethodService.ExecuteMethod. The string in
        /// the attribute, not the C# name, is the public name.
        /// </summary>
        [ExportedMethod("GetBackupAssistLabel")]
        public string GetBackupAssistLabel(DtmMethodArgument arg)
        {
            return IsLoggedInMyZalvaren
                ? arg.Dictionary.Text("AuthorA_sId_220518_131615")
                : arg.Dictionary.Text("AuthorB_sId_220527_113725");
        }
        
        [ExportedMethod("BackupAssistPictureName")]
        public byte[] BackupAssistPictureName(DtmMethodArgument arg)
        {
            // die MyZalvaren Assitstent Vorschalt Seite iss immer die gleiche
            // muss aber mit diesem Namen in die Speicherung kommen
            string fileName = IsLoggedInMyZalvaren ? "myZalvaren.png" : "myZalvaren_OhneWolke.png";
            // The resource name is "Misc." followed by the file name, so both picture files must
            // exist under that prefix.
            using (Stream stream = DtmXmlsLib.GetStreamOfFile("Misc." + fileName))
            {
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Creates a new token source for each run so that Cancel can stop this backup. The return
        /// value decides how the assistant goes on.
        /// </summary>
        [ExportedMethod("PrePageBackupAssist")]
        public bool PrePageBackupAssist()
        {
            // das wird im Run 'Loop' aufgerufen
            this._cancelActivity = new CancellationTokenSource();
            // der Rückgabewert konntrolliert die Abfrage weiter mit 'S','O' oder 'End'
            bool ret = DeviceDataModel.DeviceModel.CreateBackup(_cancelActivity.Token);
            
            return ret;
        }

        [ExportedMethod("PostPageBackupAssist")]
        public bool PostPageBackupAssist()
        {
            // muss aus technischen Gründen abgeschaltet werden
            DeviceDataModel.DeviceModel
                .DevData.GetVariable("BackupAssistDescription")
                .SetOnlineValue(string.Empty);

            // Subscribers react to the backup being created. The description variable is cleared
            // first, so it is empty when they handle the message.
            MessagingCenter.Send(this, NormeBexConstants.Messages.BackupCreated);

            return true;
        }

        
        [ExportedMethod("BackupAssistFinish")]
        public bool BackupAssistFinish()
        {
            // Undefined stays the result only if StoreBackupAsync neither returns nor throws.
            Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState res = Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState.Undefined;

            // Backup asp und Backup in DB und Bild erzeugen
            // muss soweit ich verstehe syncrhon aufgerufen werden
            Task.Run(async () =>
            {
                try
                {
                    // Blocks the calling thread until storing finishes by waiting on Task.Run.
                    // Running the work on the thread pool keeps its continuations off the caller's
                    // context.
                    res = await DeviceDataModel.DeviceModel
                      .StoreBackupAsync(BackupType.UploadToWebService, null);
                }
                catch
                {
                    // An exception before any result turns Undefined into ProxyError, so the user
                    // sees the proxy message rather than the generic one.
                    if (res == Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState.Undefined)
                    {
                        res = Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState.ProxyError;
                    }
                } // end : catch
            }).Wait();


            if (res == Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState.Succeeded)
            {
                // diese Meldung als Information nach backup gibt es bereits ein einer anderem Methode
            }
            else if (res == Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models.InsertState.ProxyError)
            {
                // Fehlermeldung muss vom UI kommen,
                // das geht erstmal über message center
                MessagingCenter.Send(this, NormeBexConstants.Messages.BackupCreationError,
                    DeviceDataModel.DeviceModel.Dictionary.Text("AuthorC_sId_200212_161217"));
            }
            else
            {
                MessagingCenter.Send(this, NormeBexConstants.Messages.BackupCreationError,
                    DeviceDataModel.DeviceModel.Dictionary.Text("4218"));
            }

            // Always returns true, so the assistant finishes whatever the store result was. Errors
            // reach the UI only through MessagingCenter.
            return true;
        }
    }
}
