/*
 * One language variant of a document: its id, language ISO code and file type, all as strings.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SerialNumberDocumentLanguage
    {
        public string DocumentId { get; set; }
        public string DocumentLanguageIso { get; set; }
        public string FileType { get; set; }
    }
}
