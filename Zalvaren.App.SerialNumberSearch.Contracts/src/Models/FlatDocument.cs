using System.Collections.Generic;

namespace Zalvaren.App.SerialNumberSearch.Contracts.Models
{
    /// <summary>
    /// One document with all its language variants, as the document lists show it.
    /// </summary>
    public class FlatDocument
    {
        public string DocumentType { get; set; }

        public string DocumentName { get; set; }

        public int FlatDocumentDetailsCount { get; set; }

        public List<FlatDocumentDetail> FlatDocumentDetails { get; set; }
    }
}
