/*
 * Backs the detail page for one serial-number result: Init fills the serial number, the selected
 * item and the feature information that HasDocuments, HasCertificates and CanProofTest are
 * computed from. Document and certificate downloads run the manager call on a background task and
 * report the local file path through a callback instead of a return value. Both downloads share
 * one token source field, so DownloadCancelCommand, through CancelDownload, reaches only the
 * download that started last.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.SerialNumberSearch.Contracts.Enums;
using Zalvaren.App.SerialNumberSearch.Contracts.Interfaces;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.View.Core.Helpers;
using Xamarin.Forms;

namespace Zalvaren.App.SerialNumberSearch.View.ViewModel
{
    public class SerialNumberDetailViewModel : ViewModelBase, ISerialNumberDetailViewModel
    {
        private readonly ISerialNumberSearchManager _serialNumberSearchManager;
        /// <summary>
        /// Cleared by CancelDownload; neither download method here sets it to true.
        /// </summary>
        private bool _isDownloading;

        private SerialNumberInfo _selectedItem;
        private CancellationTokenSource _tokenSrc;

        public SerialNumberDetailViewModel(ISerialNumberSearchManager serialNumberSearchManager)
        {
            _serialNumberSearchManager = serialNumberSearchManager;
            InitCommands();
        }

        public ICommand ShowFeaturesCommand { get; set; }

        public string SerialNumber { get; private set; }
        /// <summary>
        /// Reads SelectedItem without a null check, so Init must have supplied an item;
        /// HasCertificates relies on the same.
        /// </summary>
        public bool HasDocuments => SelectedItem.FlatDocuments.Count > 0;

        public bool CanProofTest
        {
            get
            {
                var result = false;

                // The negated test reduces to: type is Swing or Keg, or type is Soe. For example,
                // Keg makes the inner conjunction false, so the negation is true; any other type
                // skips the wrapper and returns false.
                if (!(_selectedItem.ProductType != ProductTypeEnum.Swing && _selectedItem.ProductType != ProductTypeEnum.Keg)
                    || _selectedItem.ProductType == ProductTypeEnum.Soe)
                {
                    // The wrapper combines the item with SerialNumberFeatureInformations, so Init
                    // must have supplied that list; proof testing is offered when the wrapper
                    // reports IsSil or IsWhg.
                    var swing = new SerialNumberInfoSwing(_selectedItem, SerialNumberFeatureInformations);

                    result = swing.IsSil || swing.IsWhg;
                }

                return result;
            }
        }


        [DependentProperties("HasDocuments", "HasCertificates")]
        public SerialNumberInfo SelectedItem
        {
            set => SetProperty(ref _selectedItem, value);
            get => _selectedItem;
        }


        public List<SerialNumberFeatureInformation> SerialNumberFeatureInformations { get; set; }


        public FlatDocument SelectedFlatDocument { get; set; }


        public bool IsDownloading
        {
            set => SetProperty(ref _isDownloading, value);
            get => _isDownloading;
        }

        public bool HasCertificates => SelectedItem.Certificates.Count > 0;

        public Command<string> DownloadDocumentCommand { get; set; }
        public ICommand DownloadCancelCommand { get; set; }

        public SerialNumberDetailViewModel Init(string serialNumber, SerialNumberInfo item,
                                                List<SerialNumberFeatureInformation> serialNumberFeatureInformations)
        {
            SerialNumber = serialNumber;
            SelectedItem = item;
            SerialNumberFeatureInformations = serialNumberFeatureInformations;
            return this;
        }

        private void InitCommands()
        {
            DownloadCancelCommand = new Command(CancelDownload);
        }

        /// <summary>
        /// filePath receives the file's AbsolutePath on success, and null when the manager returns
        /// no file, the call fails or it is cancelled.
        /// </summary>
        public async Task DownloadDocumentAsync(string documentType, string documentName, string documentId, string serialNumber,
                                                int? productId, Action<string> filePath)
        {
            try
            {
                // The local tokenSrc keeps a reference to this call's source, so the continuation
                // disposes its own source even if a later download has already replaced _tokenSrc.
                var tokenSrc = _tokenSrc = new CancellationTokenSource();
                var cancelToken = _tokenSrc.Token;

                await Task.Run(async () =>
                               {
                                   return await _serialNumberSearchManager.DownloadDocumentAsync(documentType, documentName, documentId,
                                                                                                 serialNumber, productId);
                               }, cancelToken).ContinueWith(x =>
                                                            {
                                                                // A cancel ends the continuation as cancelled,
                                                                // either here or before it starts, since it is
                                                                // scheduled with the same token; the awaited task
                                                                // then throws and the catch reports null.
                                                                if (cancelToken.IsCancellationRequested)
                                                                {
                                                                    cancelToken.ThrowIfCancellationRequested();
                                                                }

                                                                tokenSrc.Dispose();
                                                                // x.Result rethrows a failed manager call as an
                                                                // AggregateException, which also ends in the catch.
                                                                filePath(x.Result?.AbsolutePath);
                                                            }, _tokenSrc.Token);
            }
            catch (Exception)
            {
                filePath(null);
            }
        }

        public async Task DownloadCertificateAsync(Tools.Service.Contract.SerialNumber.ToolsSerialNumberCertificate
                                                       certificateItem, string serialNumber, int serialNumberMandatorId, Action<string> filePath)
        {
            try
            {
                var tokenSrc = _tokenSrc = new CancellationTokenSource();
                var canelToken = _tokenSrc.Token;

                await Task.Run(async () =>
                               {
                                   return await _serialNumberSearchManager.DownloadCertificateAsync(certificateItem, serialNumber);
                               }, canelToken).ContinueWith(x =>
                                                           {
                                                               if (canelToken.IsCancellationRequested)
                                                               {
                                                                   canelToken.ThrowIfCancellationRequested();
                                                               }

                                                               tokenSrc.Dispose();
                                                               // Unlike the document download, a missing file is
                                                               // reported as an empty string, so null still means
                                                               // failure or cancellation.
                                                               if (x.Result == null)
                                                               {
                                                                   filePath(string.Empty);
                                                               }
                                                               else
                                                               {
                                                                   filePath(x.Result.AbsolutePath);
                                                               }
                                                           }, _tokenSrc.Token);
            }
            catch (Exception)
            {
                filePath(null);
            }
        }

        /// <summary>
        /// Acts only while IsDownloading is true: it clears the flag first, then cancels the latest
        /// token source; the ?. covers the case where no download has created one yet.
        /// </summary>
        public void CancelDownload()
        {
            if (IsDownloading)
            {
                IsDownloading = false;
                _tokenSrc?.Cancel();
            }
        }
    }
}
