/*
 * Gives a group of product features a title and holds the individual text features under it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SerialNumberProductFeatures
    {
        public string ProductFeatureTitle { get; set; }
        public IEnumerable<SerialNumberFeature> Features { get; set; }
    }
}
