/*
 * One feature row of a product: title, model code, value, and whether the code is shown.
 */
namespace Zalvaren.App.SerialNumberSearch.Contracts.Models
{
    public class Feature
    {
        public string FeatureTitle { get; set; }

        public string FeatureModelCode { get; set; }

        public string FeatureValue { get; set; }

        public bool IsFeatureCodeVisible { get; set; }
    }
}
