/*
 * Looks up serial-number data through a repository, maps the proxy models into app DTOs, caches
 * downloaded documents and certificates as local files, and keeps a short search history in a
 * key-value store. SearchSerialNumberAsync fetches the data, maps each info entry through the
 * static Map helpers, records a history entry and wraps the outcome in a result type instead of
 * throwing. The download methods build a file name from the serial number and an id or type, reuse
 * the file if the file manager already has it, and otherwise call a private download helper that
 * logs failures and returns a fallback value. History lives under the key "history" as a list
 * sorted newest first, read by GetHistoryItems and rewritten by AddHistoryEntry after each
 * successful search, which drops one entry whenever it exceeds five.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;
using Tools.Service.Contract.SerialNumber;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.SerialNumberSearch.Contracts.DataObjects;
using Zalvaren.App.SerialNumberSearch.Contracts.Enums;
using Zalvaren.App.SerialNumberSearch.Contracts.Interfaces;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.View.Core.Helpers;
using JalvaVio.App.Core;

namespace Zalvaren.App.SerialNumberSearch.Business
{
    public class SerialNumberSearchManager : ISerialNumberSearchManager
    {
        private readonly IFileManager _fileManager;
        private readonly IKeyValueStore _keyValueStore;
        private readonly ILocalize _localize;
        private readonly ILogger<SerialNumberSearchManager> _logger;
        private readonly ISerialNumberRepository _serialNumberRepository;

        /// <summary>
        /// Localization and logger arrive through the constructor, but the other three
        /// collaborators are pulled from the global container, so they must be registered before
        /// this class is built.
        /// </summary>
        public SerialNumberSearchManager(ILocalize localize,
                                         ILogger<SerialNumberSearchManager> logger)
        {
            _localize = localize;
            _logger = logger;

            // Resolution happens once here into readonly fields, so each collaborator stays fixed
            // for the life of this instance.
            _serialNumberRepository = Ioc.Current.GetInstance<ISerialNumberRepository>();
            _keyValueStore = Ioc.Current.GetInstance<IKeyValueStore>();
            _fileManager = Ioc.Current.GetInstance<IFileManager>();
        }

        /// <summary>
        /// Returns a result object on every path: Success with the mapped DTO, ServerNotReachable
        /// when the repository returns null, ServerError for HttpUnsuccessfulResponseException, and
        /// UndefinedError for any other exception, including a FormatException from int.Parse when
        /// the input is not an integer, such as "12A45".
        /// </summary>
        public async Task<SerialNumberSearchResult> SearchSerialNumberAsync(string serialNumber)
        {
            try
            {
                // The request carries the current two-letter language and region names from the
                // localization service, for example language "de" and region "CH".
                var response = await _serialNumberRepository.GetSerialNumberInformationAsync
                   (
                        int.Parse(serialNumber),
                        _localize.GetCurrentTwoLetterIsoLanguageName(),
                        _localize.GetCurrentTwoLetterIsoRegionName()
                    ).ConfigureAwait(false);

                // A null response is read as the server being unreachable; no history entry is
                // written in this case.
                if (response == null)
                {
                    return new SerialNumberSearchResult
                    {
                        ResultType = ResultTypeEnum.ServerNotReachable
                    };
                }

                // SerialNumberInfos stays null when the response has no info entries, because both
                // the Select and the ToList are null-conditional.
                var serialNumberDto = new SerialNumberDto
                {
                    SerialNumber       = response.SerialNumber.ToString(),
                    SerialNumberInfos = response.SerialNumberInfos?.Select(serialNumberInfo =>
                    {
                        // Computed first because one call yields both the nested Documents and the
                        // FlatDocuments list for the same info entry; the SIL flag may append an
                        // extra flat entry.
                        var documentTuple = MapDocumentContainerList(serialNumberInfo.Documents,
                                                                     serialNumberInfo.HasSilReplacementFile);
                        return new SerialNumberInfo
                        {
                            CustomerId         = serialNumberInfo.CustomerId,
                            DeliveryDate        = serialNumberInfo.DeliveryDate,
                            DeliveryDateAsString = serialNumberInfo.DeliveryDateAsString,
                            ElectronicId        = serialNumberInfo.ElectronicId,
                            HasDtmFile          = serialNumberInfo.HasDtmFile,
                            HasSilReplacementFile = serialNumberInfo.HasSilReplacementFile,
                            MandatorId          = serialNumberInfo.MandatorId,
                            ModelCode           = serialNumberInfo.ModelCode,
                            OrderCode           = serialNumberInfo.OrderCode,
                            OrderId             = serialNumberInfo.OrderId,
                            OrderItemDetailId   = serialNumberInfo.OrderItemDetailId,
                            OrderItemId         = serialNumberInfo.OrderItemId,
                            OrderLanguageId      = serialNumberInfo.OrderLanguageId,
                            ProceedingNumber    = serialNumberInfo.ProceedingNumber,
                            ProceedingNumberCaption = serialNumberInfo.ProceedingNumberCaption,
                            ProductFamilyId     = serialNumberInfo.ProductFamilyId,
                            ProductId           = serialNumberInfo.ProductId,
                            ProductName         = serialNumberInfo.ProductName,
                            SupplierId          = serialNumberInfo.SupplierId,
                            Tag                 = serialNumberInfo.Tag,
                            HardwareVersion     = serialNumberInfo.HardwareVersion,
                            TestData          = MapTestData(serialNumberInfo.TestData),
                            Certificates      = MapCertificates(serialNumberInfo.Certificates),
                            ProductFeatures   = MapProductFeatures(serialNumberInfo.ProductFeatures),
                            Documents         = documentTuple.Item1,
                            FlatDocuments     = documentTuple.Item2,
                            OrderTypeImage    = ImageManager.PurchaseOrder
                            };
                    })?.ToList()
                };

                // The history entry takes the product name of the first info entry, or null when
                // there are none, and the serial number as returned in the response rather than
                // the raw input string.
                var serialNumberProductName = serialNumberDto.SerialNumberInfos?.FirstOrDefault()?.ProductName;
                // History is written only after mapping has finished, so an exception during
                // mapping skips it and the call returns UndefinedError.
                AddHistoryEntry(serialNumberDto.SerialNumber, serialNumberProductName);

                return new SerialNumberSearchResult
                {
                    ResultType = ResultTypeEnum.Success,
                    SerialNumberModel = serialNumberDto
                };
            }
            catch (HttpUnsuccessfulResponseException ex)
            {
                // This handler has to come before the general Exception handler, since C# rejects
                // a catch clause placed after a more general one.
                _logger.Error(ex, "Exception occurred while searching serial number");

                return new SerialNumberSearchResult
                {
                    ResultType = ResultTypeEnum.ServerError
                };
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Unexpected exception occurred while searching serial number");

                return new SerialNumberSearchResult
                {
                    ResultType = ResultTypeEnum.UndefinedError
                };
            }
        }

        public async Task<List<SerialNumberFeatureInformation>> GetSerialNumberFeatureInformationAsync(string serialNumber)
        {
            try
            {
                var features = await _serialNumberRepository.GetSerialNumberFeaturesAsync(int.Parse(serialNumber))
                                                            .ConfigureAwait(false);

                // Each repository feature becomes one SerialNumberFeatureInformation in the same
                // order, with its value converted to double.
                return features.Select(x => new SerialNumberFeatureInformation
                {
                    FeatureId    = x.FeatureId,
                    FeatureLabel = x.FeatureLabel,
                    FeatureValue = Convert.ToDouble(x.FeatureValue)
                }).ToList();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Exception occurred while getting serial number feature information");
                return null;
            }
        }

        /// <summary>
        /// Returns the local path of the requested file and downloads it only when the file manager
        /// does not already have it under the computed name. Names are
        /// "{serialNumber}_{documentId}" plus a suffix by type: serial "12345" with document "678"
        /// gives "12345_678_dtm.xml" for DTM, "12345_678_sil.pdf" for SIL and "12345_678.pdf"
        /// otherwise. The type check is an exact, case-sensitive comparison, so any other value,
        /// including "dtm", takes the generic PDF branch.
        /// </summary>
        public async Task<Uri> DownloadDocumentAsync(string documentType,
                                                    string documentName,
                                                    string documentId,
                                                    string serialNumber,
                                                    int? productId)
        {
            try
            {
                string fileName = $"{serialNumber}_{documentId}";
                if (documentType == "DTM")
                {
                    fileName += "_dtm.xml";
                    // The path is computed before the existence check, so the same Uri is returned
                    // whether or not a download happened.
                    Uri filePath = _fileManager.GetPathByFileName(fileName);

                    if (!_fileManager.FileExists(filePath))
                    {
                        // DTM content comes back as a string requested by serial number only;
                        // documentId affects just the file name.
                        string response = await DownloadDtmFileAsync(serialNumber).ConfigureAwait(false);
                        _fileManager.SaveFile(response, fileName);
                    }

                    return filePath;
                }
                else if (documentType == "SIL")
                {
                    fileName += "_sil.pdf";
                    Uri filePath = _fileManager.GetPathByFileName(fileName);

                    if (!_fileManager.FileExists(filePath))
                    {
                        // SIL content comes back as bytes requested by serial number and the
                        // optional productId.
                        byte[] response =
                            await DownloadSilReplacementFileAsync(serialNumber, productId).ConfigureAwait(false);
                        _fileManager.SaveFile(response, fileName);
                    }

                    return filePath;
                }
                else
                {
                    fileName += ".pdf";
                    Uri filePath = _fileManager.GetPathByFileName(fileName);

                    if (!_fileManager.FileExists(filePath))
                    {
                        // Generic documents are requested by documentId alone, which the helper
                        // parses as an integer.
                        var response = await DownloadDocumentFileAsync(documentId);
                        _fileManager.SaveFile(response.Content, fileName);
                    }

                    return filePath;
                }
            }
            catch(Exception e)
            {
                // Any failure is logged and then rethrown unchanged, so unlike the search method
                // this one surfaces exceptions to the caller.
                _logger.Error(e, "Exception occurred while download document.");
                throw;
            }
        }

        /// <summary>
        /// Returns the cached or freshly downloaded certificate path, or null when the download
        /// yields no content; nothing is saved in that case, so a later call tries the download
        /// again.
        /// </summary>
        public async Task<Uri> DownloadCertificateAsync(ToolsSerialNumberCertificate certificateItem,
                                                        string serialNumber)
        {
            // The name is the serial number, an underscore, then CertificateType split on umlauts,
            // dots, spaces and slashes and rejoined with underscores, plus ".pdf". For example
            // serial "12345" with type "Test Report 3.1" gives "12345_Test_Report_3_1.pdf";
            // adjacent separators leave empty parts, so "A. B" becomes "A__B".
            var fileName = serialNumber +
                          "_" +
                          string.Join("_",
                                      certificateItem.CertificateType.Split('ä',
                                                                            'ö',
                                                                            'ü',
                                                                            'Ä',
                                                                            'Ö',
                                                                            'Ü',
                                                                            '.',
                                                                            ' ',
                                                                            '/')) +
                          ".pdf";
            Uri filePath = _fileManager.GetPathByFileName(fileName);

            if (!_fileManager.FileExists(filePath))
            {
                DocumentDto response = await DownloadCertificateFileAsync(serialNumber, certificateItem.CertificateId)
                   .ConfigureAwait(false);

                // Failures inside the helper arrive here as null, so a null result, missing
                // content and zero-length content all lead to the same null return.
                if (response != null && response.Content != null && response.Content.Length > 0)
                {
                    _fileManager.SaveFile(response.Content, fileName);
                }
                else
                {
                    return null;
                }
            }

            return filePath;
        }

        /// <summary>
        /// Returns the stored history, or a new empty list when nothing is stored under "history";
        /// AddHistoryEntry edits the returned list and saves it back.
        /// </summary>
        public List<HistoryModel> GetHistoryItems()
        {
            return _keyValueStore.Load<List<HistoryModel>>("history") ?? new List<HistoryModel>();
        }

        /// <summary>
        /// Parses the serial number as int and the certificate id as Guid; a parse failure or
        /// repository exception is logged and yields null instead of throwing.
        /// </summary>
        private async Task<DocumentDto> DownloadCertificateFileAsync(string serialNumber, string certificateId)
        {
            try
            {
                var response = await _serialNumberRepository.GetSerialNumberCertificateAsync
                (
                    int.Parse(serialNumber),
                    Guid.Parse(certificateId),
                    _localize.GetCurrentTwoLetterIsoLanguageName(),
                    _localize.GetCurrentTwoLetterIsoRegionName()
                );

                return new DocumentDto
                {
                    Content  = response.Content,
                    FileName = response.FileName
                };
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred during download certificate");
                return null;
            }
        }

        /// <summary>
        /// Returns null on any failure, including a documentId that does not parse as an integer.
        /// </summary>
        private async Task<DocumentDto> DownloadDocumentFileAsync(string documentId)
        {
            try
            {
                var response =
                    await _serialNumberRepository.GetSerialNumberDocumentAsync(int.Parse(documentId))
                                                 .ConfigureAwait(false);

                return new DocumentDto
                {
                    Content  = response.Content,
                    FileName = response.FileName
                };
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred during download of document");
                return null;
            }
        }

        /// <summary>
        /// On failure logs and returns an empty byte array rather than throwing; productId is
        /// passed through as given, null included.
        /// </summary>
        private async Task<byte[]> DownloadSilReplacementFileAsync(string serialNumber, int? productId)
        {
            try
            {
                return
                    await _serialNumberRepository.GetSerialNumberSilReplacementFileAsync(int.Parse(serialNumber),
                                                                                         productId)
                                                 .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred during download SIL replacement file");
                return Array.Empty<byte>();
            }
        }

        /// <summary>
        /// On failure logs and returns string.Empty rather than throwing.
        /// </summary>
        private async Task<string> DownloadDtmFileAsync(string serialNumber)
        {
            try
            {
                return
                    await _serialNumberRepository.GetSerialNumberDtmFileAsync(int.Parse(serialNumber))
                                                 .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Exception occurred during download dtm file");
                return string.Empty;
            }
        }

        /// <summary>
        /// Refreshes SearchDate for a serial number already in the history or appends a new entry,
        /// then re-sorts newest first and saves. Serial numbers are matched by exact string
        /// equality, and a repeated search keeps the existing ProductName. Times come from
        /// DateTime.Now, the local clock.
        /// </summary>
        private void AddHistoryEntry(string serialNumber, string productName)
        {
            var models = GetHistoryItems();

            var existingEntry = models.FirstOrDefault(x => x.SerialNumber == serialNumber);

            if (existingEntry != null)
            {
                existingEntry.SearchDate = DateTime.Now;
            }
            else
            {
                models.Add(new HistoryModel
                {
                    ProductName  = productName,
                    SerialNumber = serialNumber,
                    SearchDate  = DateTime.Now
                });
            }

            // Sorting newest first puts the oldest entry last, which is the one removed below.
            models = models.OrderByDescending(x => x.SearchDate).ToList();
            // Only one entry is removed because each call adds at most one: with five stored
            // entries and a new serial number the list grows to six, and the oldest is dropped,
            // leaving five.
            if (models.Count > 5)
            {
                models.RemoveAt(models.Count - 1);
            }


            // Saves the whole list under "history", replacing the previous value that
            // GetHistoryItems reads.
            _keyValueStore.Save("history", models);
        }

        /// <summary>
        /// Copies id, language and type for each certificate; a null input gives null rather than
        /// an empty list.
        /// </summary>
        private static List<ToolsSerialNumberCertificate>
            MapCertificates(IEnumerable<Repository.Proxy.NormeBexService.Proxy.Models.SerialNumberCertificate>
                                certificateList) => certificateList?.Select(certificate =>
            new ToolsSerialNumberCertificate
            {
                CertificateId       = certificate.CertificateId,
                CertificateLanguageIso = certificate.CertificateLanguageIso,
                CertificateType     = certificate.CertificateType
            }).ToList();

        /// <summary>
        /// Builds two views of the same documents in one pass: the nested container, document and
        /// language structure, and a flat list with one FlatDocument per document that holds its
        /// language variants as details. The flat list is filled as a side effect inside the Select
        /// lambdas, which works only because each ToList runs the projections at once; deferred
        /// enumeration would leave the list empty or fill it again on every pass. With a null input
        /// the first item is null, but the flat list is still a list.
        /// </summary>
        private static (List<ToolsSerialNumberDocumentContainer>, List<FlatDocument>) MapDocumentContainerList(IEnumerable<Repository.Proxy.NormeBexService.Proxy.Models.SerialNumberDocumentContainer> documentContainerList,
                                                                                                        bool hasSilReplacementFile)
        {
            var flatDocumentList = new List<FlatDocument>();

            var documents = documentContainerList?.Select(documentContainer => new ToolsSerialNumberDocumentContainer
            {
                DocumentType = documentContainer.DocumentType,
                Documents  = documentContainer.Documents?.Select(document =>
                {
                    // FlatDocumentDetailsCount is set from the number of languages up front, while
                    // the details list starts empty and is filled by the inner projection below.
                    var flatDocument = new FlatDocument
                    {
                        DocumentType = documentContainer.DocumentType,
                        DocumentName = document.DocumentName,
                        FlatDocumentDetailsCount = document.DocumentLanguages.Count(),
                        FlatDocumentDetails = new List<FlatDocumentDetail>()
                    };
                    // Added before its details are filled, so flat entries follow container and
                    // document order; the same object is completed in place afterwards.
                    flatDocumentList.Add(flatDocument);

                    return new ToolsSerialNumberDocument
                    {
                        DocumentName  = document.DocumentName,
                        DocumentLanguages = document.DocumentLanguages?.Select(documentLanguage =>
                        {
                            // Each language is written to both views with the same id, ISO code
                            // and file type.
                            flatDocument.FlatDocumentDetails.Add(new FlatDocumentDetail
                            {
                                DocumentId       = documentLanguage.DocumentId,
                                DocumentLanguageIso = documentLanguage.DocumentLanguageIso,
                                FileType        = documentLanguage.FileType
                            });

                            return new ToolsSerialNumberDocumentLanguage
                            {
                                DocumentId = documentLanguage.DocumentId,
                                DocumentLanguageIso = documentLanguage.DocumentLanguageIso,
                                FileType = documentLanguage.FileType
                            };
                        }).ToList()
                    };
                }).ToList()
            }).ToList();

            // When the info entry has a SIL replacement file, one extra flat entry of type "SIL"
            // with a single pdf detail is appended last; it has no counterpart in the nested list.
            if (hasSilReplacementFile)
            {
                flatDocumentList.Add(new FlatDocument
                {
                    DocumentName  = string.Empty,
                    DocumentType = "SIL",
                    FlatDocumentDetailsCount = 1,
                    FlatDocumentDetails = new List<FlatDocumentDetail>
                    {
                        new FlatDocumentDetail
                        {
                            DocumentId = string.Empty,
                            DocumentLanguageIso = "",
                            FileType = "pdf"
                        }
                    }
                });
            }
            return (documents, flatDocumentList);
        }

        /// <summary>
        /// Returns null for null input; otherwise copies the title and each feature, and marks a
        /// feature code as visible only when FeatureModelCode is neither null nor empty.
        /// </summary>
        private static ProductFeatures
            MapProductFeatures(Repository.Proxy.NormeBexService.Proxy.Models.SerialNumberProductFeatures
                                   productFeatures) => productFeatures != null
                                                  ? new ProductFeatures
                                                  {
                                                      ProductFeatureTitle = productFeatures.ProductFeatureTitle,
                                                      Features = productFeatures.Features?.Select(feature => new Feature
                                                      {
                                                          FeatureModelCode = feature.FeatureModelCode,
                                                          FeatureTitle = feature.FeatureTitle,
                                                          FeatureValue = feature.FeatureValue,
                                                          IsFeatureCodeVisible = !string.IsNullOrEmpty(feature.FeatureModelCode)
                                                      }).ToList(
                                                      )
                                                  }
                                                  : null;


        /// <summary>
        /// Copies the test data fields one to one; null input gives null.
        /// </summary>
        private static ToolsSerialNumberTestData
            MapTestData(Repository.Proxy.NormeBexService.Proxy.Models.SerialNumberTestData testData) => testData !=
                                                                                                      null
                                                                                                  ? new ToolsSerialNumberTestData
                                                                                                  {
                                                                                                      OrderId = testData.OrderId,
                                                                                                      ProductName  = testData.ProductName,
                                                                                                      DisplaySeqNo = testData.DisplaySeqNo,
                                                                                                      SoftwareVersion = testData.SoftwareVersion,
                                                                                                      TestDate = testData.TestDate
                                                                                                  }
                                                                                                  : null;
    }
}
