/*
 * The raw bytes of a document file together with its file name.
 */
namespace Zalvaren.App.SerialNumberSearch.Contracts.DataObjects
{
    public class DocumentDto
    {
        public byte[] Content { get; set; }

        public string FileName { get; set; }
    }
}
