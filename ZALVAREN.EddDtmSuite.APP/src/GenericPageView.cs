/*
 * Builds a parameter page from its view model as a vertical stack of UI elements and drives
 * reading values from the device. The constructor attaches a handler to the view model's
 * CreateViewForUiElements event, which rebuilds the whole stack each time it fires: subclass
 * elements first, then one factory-built element per page item, an optional trailing separator,
 * and in dev builds a debug panel for the service recordings folder. ReadDataFromDevice, Refresh
 * and the auto-refresh job registered by StartCommunication run device reads with Task.Run. They
 * touch the UI again only while the view model is not cancelled. ShowUnlock picks an unlock action
 * for the connected device and either hands it to the assistant view or runs it through popups
 * while the scheduler is paused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.View.Core.Styles;
using JalvaVio.App.View.Core;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Derived pages extend it through AddSpecificUiElements and the virtual lifecycle methods
    /// StartCommunication, Refresh, OnResume and PrepareToRelease.
    /// </summary>
    public class GenericPageView : ContentView, IPageView
    {
        /// <summary>
        /// Set with an as-cast of the constructor's model argument, so the constructor only
        /// succeeds when that argument is a GenericPageViewModel.
        /// </summary>
        private readonly GenericPageViewModel _viewModel;
        private readonly StackLayout _container;
        private readonly UiElementFactory _uiFactory;
        private readonly ISplitViewController _parametrizationViewController;
        /// <summary>
        /// The same controller object cast to IMessageBox; it is null when the controller does not
        /// implement that interface.
        /// </summary>
        private readonly IMessageBox _messagebox;

        /// <summary>
        /// Checked after every background read so a page cancelled while the read was running gets
        /// no further UI or progress updates.
        /// </summary>
        protected bool IsClosed => _viewModel.IsCancelled;

        public GenericPageView(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 0, 0, 4);
            BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;
            _parametrizationViewController = parametrizationViewController;
            _messagebox = parametrizationViewController as IMessageBox;

            _container = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            this.Content = _container;

            _viewModel = model as GenericPageViewModel;
            // The view model receives the controller before it becomes the binding context and
            // before the rebuild handler below is attached.
            _viewModel.Initialize(parametrizationViewController);
            BindingContext = _viewModel;
            // The handler uses _uiFactory, which is assigned at the end of this constructor, so
            // the view model must not raise this event before the constructor returns.
            _viewModel.CreateViewForUiElements += () =>
            {
                var useLastElementSeparator = false;
                _container.Children.Clear();

                AddSpecificUiElements(_container);

                foreach (var pageItem in _viewModel.PageItems)
                {
                    // Every page item gets an element in PageItems order, whatever its Visible
                    // flag; only the separator decision below looks at visibility.
                    _container.Children.Add(_uiFactory.CreateElement(pageItem, null));
                }

                // Only the last visible item decides the separator; with no visible items nothing
                // is added.
                var lastVisible = _viewModel.PageItems.LastOrDefault(item => item.Visible);

                if (lastVisible != null)
                {                    
                    // For example, a page whose last visible item is a UiElementNote ends without
                    // a separator, while any type outside these four gets one.
                    useLastElementSeparator = !(lastVisible is UiElementInfo ||
                                                lastVisible is UiElementNote || 
                                                lastVisible is UiElementMultilineTextBox ||
                                                lastVisible is UIElementRadioButton);
                }

                if (useLastElementSeparator)
                {
                    _container.Children.Add(_uiFactory.CreateSeparatorLine());
                }

                // The debug panel appears only when the configuration reports a dev build and the
                // page id is exactly "ServiceRecording".
                if (Ioc.Current.GetInstance<IAppConfiguration>().IsDev
                    && _viewModel.PageId == "ServiceRecording")
                {
                    _container.Children.Add(_uiFactory.CreateSeparatorLine());

                    // Shows "-" until the first button press fills it with the folder listing.
                    var folderContentLabel = new Label { Text = "-", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
                    
                    var debugArea = new StackLayout() { Orientation = StackOrientation.Vertical };
                    debugArea.Children.Add(new Label { Text = "! Nur für Debug !", HorizontalTextAlignment = TextAlignment.Center });
                    debugArea.Children.Add(new Button { Text = "Aktualisieren", Command = new Command(() => folderContentLabel.Text = GetFolderContent()) });
                    debugArea.Children.Add(folderContentLabel);
                    // Clears the recordings folder and then refreshes the listing label.
                    debugArea.Children.Add(new Button { Text = "Löschen", Command = new Command(() => {
                        
                        var folder = Ioc.Current.GetInstance<IDataSystemRepository>().ServiceRecordingsFolder;
                        if (Directory.Exists(folder))
                        {
                            // Only subdirectories are deleted, each recursively; files lying
                            // directly in the recordings folder are left in place.
                            var dirInfos = new DirectoryInfo(folder).GetDirectories();
                            if (dirInfos.Any())
                            {
                                foreach (var dirInfo in dirInfos)
                                {
                                    Directory.Delete(dirInfo.FullName, true);
                                }
                            }
                        }
                        folderContentLabel.Text = GetFolderContent();
                    
                    }) });
                    debugArea.Children.Add(new Button
                    { 
                        Text = "Senden...", 
                        Command = new Command(() =>
                        {
                            // Email
                            JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(() =>
                            {
                                // Runs on the main thread, zips the whole recordings folder into
                                // the app cache directory and opens the mail composer with the
                                // archive attached.
                                var folder = Ioc.Current.GetInstance<IDataSystemRepository>().ServiceRecordingsFolder;
                                if (Directory.Exists(folder))
                                {
                                    // The file name uses the current tick count, so repeated sends
                                    // produce different archive names.
                                    var zipFileName = Path.Combine(FileSystem.CacheDirectory, $"Serviceaufzeichnung_{DateTime.Now.Ticks}.zip");

                                    if (File.Exists(zipFileName))
                                    {
                                        // ZipFile.CreateFromDirectory throws when the destination
                                        // file already exists, so any file with that name is
                                        // removed first.
                                        File.Delete(zipFileName);
                                    }

                                    ZipFile.CreateFromDirectory(folder, zipFileName);

                                    // The recipient stays an empty string when no account email is
                                    // stored.
                                    var to = string.Empty;
                                    var accountEmail = Ioc.Current.GetInstance<Zalvaren.App.Core.Helper.Interfaces.IAccountStoreManager>().GetAccountEmail();
                                    if (!String.IsNullOrEmpty(accountEmail))
                                    {
                                        to = accountEmail;
                                    }
    
                                    var message = new EmailMessage
                                    {
                                        To = new System.Collections.Generic.List<string> { to },
                                        Subject = "Serviceaufzeichnung",                        
                                    };

                                    message.Attachments.Add(new EmailAttachment(zipFileName));
                                    // ComposeAsync is not awaited, so the command returns while
                                    // the composer is still opening.
                                    Email.ComposeAsync(message);
                                }
                            });
                        })}
                    );

                    _container.Children.Add(debugArea);
                }
            };

            _uiFactory = new UiElementFactory();
        }

        /// <summary>
        /// Lists each subdirectory of the recordings folder followed by its files, each indented
        /// with a tab, or a tab-indented "&lt;leer&gt;" for an empty subdirectory. For example, a
        /// subdirectory A holding x.bin yields "A" then "\tx.bin". It returns "&lt;leer&gt;" when
        /// the folder is missing or has no subdirectories, and files directly in the folder are not
        /// listed.
        /// </summary>
        private string GetFolderContent()
        {
            var folder = Ioc.Current.GetInstance<IDataSystemRepository>().ServiceRecordingsFolder;
            if (Directory.Exists(folder))
            {                
                var sb = new StringBuilder();

                var dirInfos = new DirectoryInfo(folder).GetDirectories();
                if (dirInfos.Any())
                {
                    foreach (var dirInfo in dirInfos)
                    {
                        sb.AppendLine(dirInfo.Name);
                        var fileInfos = new DirectoryInfo(dirInfo.FullName).GetFiles();
                        if (fileInfos.Any())
                        {
                            foreach (var fileInfo in fileInfos)
                            {
                                sb.AppendLine("\t" + fileInfo.Name);
                            }
                        }
                        else
                        {
                            sb.AppendLine("\t<leer>");
                        }
                    }
                    return sb.ToString();
                }
                else
                {
                    return "<leer>";
                }
            }
            else
            {
                return "<leer>";
            }
        }

        /// <summary>
        /// Called at the start of every rebuild, right after the stack is cleared, so subclass
        /// elements sit above the page items.
        /// </summary>
        protected virtual void AddSpecificUiElements(StackLayout container)
        { }

        public void Initialize()
        {
            // The callback is wired before the elements are built so any info message raised
            // during InitializeUiElements goes to the message box.
            _viewModel.InfoMessage = (t,m) => this._messagebox.InfoMessage(t, m);
            _viewModel.InitializeUiElements();
        }

        public async Task ReadDataFromDevice()
        {
            // The read is skipped when the page uses no variables or the parameter upload is to be
            // skipped, but the UI update below still runs unless the page is closed.
            if (_viewModel.HasUsedVariables && !_viewModel.SkipParameterUpload)
            {
                await Task.Run(() => _viewModel.ReadDataFromDevice(false));
            }
            if (!IsClosed)
            {
                _viewModel.UpdateUiElements(false, true);
            }
        }

        /// <summary>
        /// Starts automatic refresh of values.
        /// </summary>
        public virtual void StartCommunication()
        {
            // No auto refresh is registered inside a wizard or when none of the used variables are
            // dynamic; the job id includes the page name.
            if (!_viewModel.IsExecutedInWizzard)
            {
                if (_viewModel.HasDynamicVariablesInUsedVariables)
                {
                    _viewModel.DataModel.Scheduler.RegisterDynValReader(new CommunicationJob
                        { 
                            ExecuteJob = c => OnAutoRefresh(c),
                            Id = "GenericPage " + _viewModel.PageName
                        });
                }
            }
        }

        /// <summary>
        /// Handles the auto refresh. Is run in the scope of the communication job
        /// </summary>
        /// <param name="cancel">Cancellation token</param>
        /// <returns>System data and device are connected and the operation wasn't cancelled, false otherwise</returns>
        /// <remarks>Locks device information access until all dynamic variables were updated on the main thread</remarks>
        private bool OnAutoRefresh(CancellationTokenSource cancel)
        {
            // Blocks the scheduler's job thread on this event until the main-thread work finishes,
            // so it must not be called on the main thread.
            var wait = new AutoResetEvent(false);
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (DeviceDataModel.DeviceModel.IsConnected && !cancel.IsCancellationRequested)
                    {
                        // Progress is shown only for a connected device and an uncancelled job; if
                        // the page closes during the read, the hide call below is skipped as well.
                        _viewModel.OnProgress(new ProgressInformation(0) { ShowProgress = true });

                        await Task.Run(() => _viewModel.ReadDynVariables(false));

                        if (!IsClosed)
                        {
                            _viewModel.FinalizeUiElements(true, true);
                            _viewModel.OnProgress(new ProgressInformation(0) { ShowProgress = false });
                        }
                    }
                }
                finally
                {
                    // Set in finally so the waiting job thread is released even when the read or
                    // UI update throws.
                    wait.Set();
                }
            });
            wait.WaitOne();
            // The result is true only when the page is still open and the device is still
            // connected after the refresh.
            return !IsClosed && DeviceDataModel.DeviceModel.IsConnected;
        }

        public void OnCancel()
        {
        }

        /// <summary>
        /// Refreshes all dynamic variables of the page.
        /// </summary>
        public virtual async void Refresh()
        {
            // Does nothing while user interaction is disabled; parameter visibility is updated
            // before the read starts.
            if (_viewModel.IsUserInteractionEnabled)
            {
                _viewModel.OnProgress(new ProgressInformation(0) { ShowProgress = true });
                _viewModel.UpdateParameterVisibility(false);

                await Task.Run(() => _viewModel.ReadDataFromDevice(false));

                if (!IsClosed)
                {
                    _viewModel.FinalizeUiElements(true, false);
                    _viewModel.OnProgress(new ProgressInformation(0) { ShowProgress = false });

                }
            }
        }

        /// <summary>
        /// On resume the page should restart updating of values.
        /// </summary>
        public virtual void OnResume()
        {
            StartCommunication();
        }

        /// <summary>
        /// Prepare the page to be released via GC. Must be overridden by derived class if communication job has been used.
        /// </summary>
        public virtual void PrepareToRelease()
        {
            // Removes the dynamic value reader registered by StartCommunication from the
            // scheduler.
            _viewModel.DataModel.Scheduler.UnRegisterDynValReader(true);
        }

        /// <summary>
        /// Shows the SIL 3 P3 Unlock dialog.
        /// </summary>
        /// <param name="isParameterEditRequest">true to indicate a parameter edit, false otherwise</param>
        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
            // The callback updates the UI elements once the popup-based unlock completes.
            // ShowUnlock only queues its work on the main thread, so SendTreeUpdate below runs
            // before the dialog finishes.
            ShowUnlock(isParameterEditRequest, _viewModel.DataModel, _messagebox, _parametrizationViewController, () => { _viewModel.UpdateUiElements(true, true); });
            _viewModel.SendTreeUpdate();
        }

        /// <summary>
        /// Shows the plicscom unlock dialog or another appropriate unlock procedure depending on the device type.
        /// </summary> 
        /// <param name="isParameterEditRequest">true to indicate a parameter edit, false otherwise</param>
        /// <param name="dataModel">The active data model</param>
        /// <param name="messageBox">The message box service</param>
        /// <param name="parametrizationViewController">The view controller</param>
        /// <param name="finished">Called when communication can be resumed</param>
        public static void ShowUnlock(bool isParameterEditRequest, DeviceDataModel dataModel, IMessageBox messageBox, ISplitViewController parametrizationViewController, Action finished)
        {
            // Returns before any UI work when the device is not connected, and finished is not
            // invoked in that case.
            if (!dataModel.IsConnected)
            {
                // Unlock dialog is not allowed to be shown without device being connected
                return;
            }

            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                var actionId = string.Empty;

                // Action selection order: Plicsmobile2 devices first, then the two SIL3-locked
                // states (choosing the P3 or the general variant by platform), otherwise the P3
                // unlock assistant.
                if (DeviceDataModel.IsPlicsmobile2(dataModel.Context.DeviceTypeId))
                {
                    actionId = "StartAuthorizationUnlockPM2Assistent";
                }
                else if (dataModel.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.SUL_SIL2_Unlocked_SIL3_Locked ||
                    dataModel.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.SUL_SIL2_Locked_SIL3_Locked)
                {
                    actionId = dataModel.Context.Plattform == "P3" ? "StartSilUnlockP3Assistent" : "StartSilUnlockAssistent";
                }
                else
                {
                    if (P3Functions.IsLockUnlockV2(dataModel.Context.DeviceTypeId))
                    {
                        var pmConnectionState = dataModel.DevData.GetVariable("ParameterizationState_ConnectionState");
                        if (pmConnectionState != null)
                        {
                            // A connection-state value of 1 on lock/unlock V2 devices shows a
                            // dictionary message and ends without creating an action or calling
                            // finished.
                            if (pmConnectionState.ValueInt == 1)
                            {
                                (parametrizationViewController as IMessageBox).InfoMessage(dataModel.Dictionary.Text("DammR_sId_191025_111804"), null);
                                return;
                            }
                        }
                    }

                    actionId = "StartUnlockP3Assistent";
                }

                var action = ActionManager.Create(actionId, messageBox, 0, string.Empty, isParameterEditRequest);

                // An assistant is handed to the controller without pausing the scheduler and
                // without invoking finished here.
                if (action is AssistantManager)
                {
                    parametrizationViewController.ShowAssistant(action as AssistantManager);
                }
                else
                {
                    // The scheduler stays paused for the whole popup sequence and is resumed in
                    // finally even if showing, running or closing a popup throws.
                    dataModel.Scheduler.Pause();

                    try
                    {
                        // Each pass builds a fresh view, shows it, runs the action and closes the
                        // popup, repeating until the action reports it is finished.
                        do
                        {
                            var view = action.GetView(dataModel);

                            await parametrizationViewController.ShowPopup(action, view);

                            await action.Run();

                            await parametrizationViewController.ClosePopup();

                        } while (!action.IsFinished);

                        // Invoked only after the loop ends normally, before the scheduler resumes.
                        finished?.Invoke();
                    }
                    finally
                    {
                        dataModel.Scheduler.Resume();
                    }
                }
            });
        }
    }
}
