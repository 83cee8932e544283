/*
 * A named document with its available language versions.
 */
using System.Collections.Generic;

namespace Tools.Service.Contract.SerialNumber
{
    public class ToolsSerialNumberDocument
    {
        public string DocumentName { get; set; }
        public List<ToolsSerialNumberDocumentLanguage> DocumentLanguages { get; set; }
    }
}
