using System.Threading.Tasks;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces
{
    using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

    /// <summary>
    /// A Documents proxy interface.
    /// </summary>
    public interface IDocumentsProxy
    {
        /// <summary>
        /// Invoke GET /Documents/{documentId}.
        /// </summary>
        /// <param name="documentId">Id of a document</param>
        /// <returns>An asynchronous result.</returns>
        Task<BusinessResultItemResponse<FileResponse>> GetDocumentByIdAsync(long documentId);
    }
}
