/*
 * Groups serial-number documents under a document type; SerialNumberInfo.Documents holds a list of
 * these containers.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SerialNumberDocumentContainer
    {
        public string DocumentType { get; set; }
        public IEnumerable<SerialNumberDocument> Documents { get; set; }
    }
}
