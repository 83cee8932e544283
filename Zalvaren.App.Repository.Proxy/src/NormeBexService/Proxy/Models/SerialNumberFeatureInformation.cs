/*
 * A feature keyed by an integer id, with a label and a decimal value, unlike SerialNumberFeature's
 * string value.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SerialNumberFeatureInformation
    {
        public int FeatureId { get; set; }
        public string FeatureLabel { get; set; }
        public decimal FeatureValue { get; set; }
    }
}
