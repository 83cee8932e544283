/*
 * Shows the documents for one serial number and, when one is tapped, has the view model download
 * it and then opens the result on the main thread. The constructor stores the serial number and
 * optional product id, binds the page to the supplied view model and resolves the localizer,
 * dialog service and file manager from the container before wiring the tap handler. The page
 * passes the view model a callback that clears the downloading flag and chooses how to open the
 * returned file from the selected document type.
 */
using System;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using JalvaVio.App.Core;
using JalvaVio.App.View.Core;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvaren.App.View.Core;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.Core.Extensions;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.Core.Ioc;

namespace Zalvaren.App.SerialNumberSearch.View.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]        
    public partial class SerialNumberDocumentDetailsPage : ContentPage
    {
        #region Private Fields

        /// <summary>
        /// Serves as the binding context and supplies the selected document's type and name when a
        /// tap is handled.
        /// </summary>
        private ISerialNumberDetailViewModel _viewModel;
        private readonly string _serialNumber;
        private readonly IDialogService _dialogService;
        private readonly IFileManager _fileManager;
        private readonly ILocalizationManager _localizer;
        /// <summary>
        /// Nullable and forwarded unchanged to each download call.
        /// </summary>
        private readonly int? _productId;

        #endregion


        public SerialNumberDocumentDetailsPage(ISerialNumberDetailViewModel serialNumberDetailViewModel, string serialNumber,
                                               int? productId)
        {
            InitializeComponent();
            _serialNumber     = serialNumber;
            _productId        = productId;
            _viewModel        = serialNumberDetailViewModel;
            BindingContext    = _viewModel;
            _localizer        = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<Zalvaren.App.Core.Localization.ILocalizationManager>();
            _dialogService    = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<Zalvaren.App.Core.Services.IDialogService>();
            _fileManager      = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IFileManager>();
            // Wired last because the handler uses the resolved services and the bound view model.
            InitTabGestures();
        }

        #region Init Methods
        private void InitTabGestures()
        {
            DocumentsList.ItemTapped += async (_, e) =>
            {
                // Taps on items that are not FlatDocumentDetail are ignored, so IsDownloading is
                // only raised for a document row.
                if (e.Item is FlatDocumentDetail documentItem)
                {
                    _viewModel.IsDownloading = true;
                    await _viewModel.DownloadDocumentAsync(_viewModel.SelectedFlatDocument.DocumentType, _viewModel.SelectedFlatDocument.DocumentName, documentItem.DocumentId, _serialNumber, _productId, showFile =>
                    {
                        // Cleared as soon as the callback runs, before any file is opened,
                        // including when no file came back.
                        _viewModel.IsDownloading = false;
                        // Opening the file and showing a dialog are marshalled to the main thread.
                        ThreadHelper.BeginInvokeOnMainThread(async () =>
                        {
                            // Handle the document file
                            if (showFile != null)
                            {
                                // Set before each open call so the failure message can name the
                                // MIME type being opened.
                                var application = string.Empty;
                                try
                                {
                                    // Only "DTM" opens as XML through the generic opener; every
                                    // other type goes to the PDF opener, with the document name
                                    // passed as both name arguments.
                                    if (_viewModel.SelectedFlatDocument.DocumentType == "DTM")
                                    {
                                        application = "text/xml";
                                        await _fileManager.OpenFileAsync(showFile);
                                    }
                                    else
                                    {
                                        application = "application/pdf";
                                        await _fileManager.OpenPdfFileAsync(showFile, _viewModel.SelectedFlatDocument.DocumentName, _viewModel.SelectedFlatDocument.DocumentName);
                                    }
                                }
                                catch
                                {
                                    _dialogService.Initialize(this);
                                    await _dialogService.ShowMessage(string.Format(_localizer.GetRessource("Kopf_sId_171018_217"), application), string.Format(_localizer.GetRessource("Kopf_sId_171018_218")));
                                }
                            }
                            // Runs whether or not a file was returned, so the tapped row's
                            // selection is always cleared.
                            DocumentsList.SelectedItem = null;
                        });
                    });
                }
            };
        }

        #endregion
    }
}
