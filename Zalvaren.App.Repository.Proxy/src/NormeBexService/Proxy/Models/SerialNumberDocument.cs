/*
 * Names one document and lists the language variants it is available in, each with its own id.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SerialNumberDocument
    {
        public string DocumentName { get; set; }
        public IEnumerable<SerialNumberDocumentLanguage> DocumentLanguages { get; set; }
    }
}
