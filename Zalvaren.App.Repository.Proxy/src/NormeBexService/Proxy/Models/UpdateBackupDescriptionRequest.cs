/*
 * Request body carrying the replacement description text for a stored backup.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class UpdateBackupDescriptionRequest
    {
        public string NewDescription { get; set; }
    }
}
