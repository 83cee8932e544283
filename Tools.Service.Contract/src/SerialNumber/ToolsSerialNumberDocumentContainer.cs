/*
 * Groups the documents of one document type under that type's name.
 */
using System.Collections.Generic;

namespace Tools.Service.Contract.SerialNumber
{
    public class ToolsSerialNumberDocumentContainer
    {
        public string DocumentType { get; set; }
        public List<ToolsSerialNumberDocument> Documents { get; set; }
    }
}
