/*
 * One language version of a document: its id, language ISO code and file type.
 */
namespace Tools.Service.Contract.SerialNumber
{
    public class ToolsSerialNumberDocumentLanguage
    {
        public string DocumentId { get; set; }
        public string DocumentLanguageIso { get; set; }
        public string FileType { get; set; }
    }
}
