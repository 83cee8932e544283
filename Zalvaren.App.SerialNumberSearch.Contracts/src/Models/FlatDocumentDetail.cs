/*
 * One language variant of a flat document: its id, ISO language code and file type.
 */
namespace Zalvaren.App.SerialNumberSearch.Contracts.Models
{
    public class FlatDocumentDetail
    {
        public string DocumentId { get; set; }

        public string DocumentLanguageIso { get; set; }

        public string FileType { get; set; }
    }
}
