/*
 * Shows the details of one serial-numbered item inside a scrolling view and handles taps on its
 * documents, certificates, proof-test entry and features button. The constructor resolves
 * services, builds the view model from the item, its feature list and the serial number, binds it,
 * and then attaches tap handlers. All navigation goes through the supplied parent page, except
 * that the proof-test assistant uses the root navigation on tablets. The view model's
 * IsDownloading flag is shared with the hosting page, which reads it to cancel a running
 * certificate download when back is pressed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Zalvaren.App.View.Core.Helpers;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace Zalvaren.App.SerialNumberSearch.View.View
{
    public partial class SerialNumberDetailContentView : ScrollView
    {
        /// <summary>
        /// Resolved from the container in the constructor and used only for the error dialog shown
        /// when a downloaded certificate cannot be opened.
        /// </summary>
        private readonly IDialogService _dialogService;
        private readonly IFileManager _fileManager;
        private readonly ILocalizationManager _localizer;
        /// <summary>
        /// Page that hosts this view; its Navigation stack receives the pushed detail pages, and it
        /// anchors the dialogs and alerts.
        /// </summary>
        private readonly ContentPage _parentPage;
        private readonly SerialNumberInfo _serialNumberInfo;
        /// <summary>
        /// Passed to the view model, the proof-test assistant page and the SerialNumberInfoSwing
        /// wrapper.
        /// </summary>
        private readonly List<SerialNumberFeatureInformation> _serialNumberFeatureInfo;
        private readonly string _serialNumber;
        /// <summary>
        /// Taken from the item once at construction and sent with every certificate download
        /// request.
        /// </summary>
        private readonly int _serialNumberMandatorId;

        /// <summary>
        /// The item must not be null, because its MandatorId is read immediately; parentPage is
        /// kept for navigation and dialogs.
        /// </summary>
        public SerialNumberDetailContentView(SerialNumberInfo item, List<SerialNumberFeatureInformation> itemFeatureInformation, string serialNumber, ContentPage parentPage)
        {
            // Must run before InitTabGestures, which attaches handlers to the named XAML elements
            // DocumentsList, CertificateList and ProofTestEntry.
            InitializeComponent();
            _parentPage = parentPage;

            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            _dialogService = Ioc.Current.GetInstance<IDialogService>();
            _fileManager = Ioc.Current.GetInstance<IFileManager>();

            _serialNumber = serialNumber;
            _serialNumberMandatorId = item.MandatorId;

            _serialNumberInfo = item;
            _serialNumberFeatureInfo = itemFeatureInformation;
            // Init returns the view model, so the resolved instance is initialised and stored in
            // one step; it must be set before binding and before the handlers below, which all use
            // it.
            ViewModel = Ioc.Current.GetInstance<SerialNumberDetailViewModel>().Init(_serialNumber, _serialNumberInfo, _serialNumberFeatureInfo);

            BindingContext = ViewModel;
            InitTabGestures();
        }

        public SerialNumberDetailViewModel ViewModel { get; set; }

        private void InitTabGestures()
        {
            // A tapped row that is not a FlatDocument is ignored.
            DocumentsList.ItemTapped += (o, e) =>
                                        {
                                            if (e.Item is FlatDocument d)
                                            {
                                                // The selection is stored on the shared view model
                                                // before the details page is created with that same
                                                // view model.
                                                ViewModel.SelectedFlatDocument = d;
                                                var documentDetailsPage = new SerialNumberDocumentDetailsPage(ViewModel, _serialNumber, _serialNumberInfo.ProductId);
                                                _parentPage.Navigation.PushAsync(documentDetailsPage);
                                            }
                                        };

            CertificateList.ItemTapped += async (_, e) =>
                                          {
                                              if (e.Item is Tools.Service.Contract.SerialNumber.ToolsSerialNumberCertificate certificateItem)
                                              {
                                                  // Raised before the download starts and lowered only
                                                  // inside the completion callback; while it is true,
                                                  // the hosting page's back button cancels the
                                                  // download instead of leaving.
                                                  ViewModel.IsDownloading = true;
                                                  // The callback gets a file path, and a null or empty
                                                  // path is treated as a failed download below.
                                                  await ViewModel.DownloadCertificateAsync(certificateItem, _serialNumber, _serialNumberMandatorId, (filePath) =>
                                                  {
                                                      // The flag, dialogs and list selection are updated
                                                      // on the main thread, whatever thread the callback
                                                      // runs on.
                                                      ThreadHelper.BeginInvokeOnMainThread(async () =>
                                                                                           {
                                                                                               ViewModel.IsDownloading = false;
                                                                                               if (!string.IsNullOrEmpty(filePath))
                                                                                               {
                                                                                                   // Only inserted into the error-dialog title through
                                                                                                   // string.Format.
                                                                                                   string application = "application/pdf";
                                                                                                   try
                                                                                                   {
                                                                                                       // Any exception from opening the PDF is caught below
                                                                                                       // and turned into a message dialog instead of
                                                                                                       // propagating.
                                                                                                       await _fileManager.OpenPdfFileAsync(filePath, Path.GetFileName(filePath), Path.GetFileName(filePath));
                                                                                                   }
                                                                                                   catch
                                                                                                   {
                                                                                                       // The dialog service is pointed at the parent page
                                                                                                       // right before the message is shown.
                                                                                                       _dialogService.Initialize(_parentPage);
                                                                                                       await _dialogService.ShowMessage(string.Format(_localizer.GetRessource("Kopf_sId_171018_217"), application), string.Format(_localizer.GetRessource("Kopf_sId_171018_218")));
                                                                                                   }

                                                                                                   // Clearing the selection removes the row highlight,
                                                                                                   // and both outcomes do this once the callback has
                                                                                                   // run.
                                                                                                   CertificateList.SelectedItem = null;
                                                                                               }
                                                                                               else
                                                                                               {
                                                                                                   // A null or empty path is reported with an alert on
                                                                                                   // the parent page.
                                                                                                   await _parentPage.DisplayAlert(_localizer.GetRessource("Kopf_sId_171018_115"), _localizer.GetRessource("Kopf_sId_171018_116"), "OK");
                                                                                                   CertificateList.SelectedItem = null;
                                                                                               }
                                                                                           });
                                                  });
                                              }
                                          };

            // Tapping the proof-test entry opens the proof-test assistant.
            ProofTestEntry.GestureRecognizers.Add(new TapGestureRecognizer
                                                  {
                                                      Command = new Command(async () =>
                                                                            {
                                                                                // The item and its features are wrapped for the
                                                                                // assistant, which also receives the raw feature
                                                                                // list.
                                                                                var itemInfoSwing = new SerialNumberInfoSwing(_serialNumberInfo, _serialNumberFeatureInfo);
                                                                                // The callback given to the assistant closes it by
                                                                                // popping the same stack it is pushed onto below; if
                                                                                // the two idiom checks differed, the wrong page
                                                                                // would be removed.
                                                                                var proofTestAssistantPage = new ProofTestAssistantPage(_serialNumber, itemInfoSwing, _serialNumberFeatureInfo,
                                                                                                                                        async () =>
                                                                                                                                        {
                                                                                                                                            if (Device.Idiom == TargetIdiom.Tablet)
                                                                                                                                            {
                                                                                                                                                await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync();
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                await _parentPage.Navigation.PopAsync();
                                                                                                                                            }
                                                                                                                                        });
                                                                                // On tablets the assistant goes onto the app's root
                                                                                // navigation instead of the parent page's stack.
                                                                                if (Device.Idiom == TargetIdiom.Tablet)
                                                                                {
                                                                                    await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PushAsync(proofTestAssistantPage);
                                                                                }
                                                                                else
                                                                                {
                                                                                    await _parentPage.Navigation.PushAsync(proofTestAssistantPage);
                                                                                }
                                                                            })
                                                  });
        }

        /// <summary>
        /// Opens the feature view for the item; ProductFeatures must not be null, since its
        /// ProductFeatureTitle is read here.
        /// </summary>
        private void ShowFeaturesButton_OnClicked(object sender, EventArgs e)
        {
            var featureView = new SerialNumberFeatureView(_serialNumberInfo.ProductFeatures, _serialNumberInfo.ProductName, _serialNumberInfo.ProductFeatures.ProductFeatureTitle);
            _parentPage.Navigation.PushAsync(featureView);
        }
    }
}
