/*
 * One product feature as text: its title, model code and value, with the value kept as a string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SerialNumberFeature
    {
        public string FeatureTitle { get; set; }
        public string FeatureModelCode { get; set; }
        public string FeatureValue { get; set; }
    }
}
