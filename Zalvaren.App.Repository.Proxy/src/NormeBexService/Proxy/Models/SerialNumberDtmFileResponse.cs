/*
 * Carries the DTM file content as a single string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SerialNumberDtmFileResponse
    {
        public string Content { get; set; }
    }
}
