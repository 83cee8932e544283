/*
 * One numeric feature of a serial number. SerialNumberInfoSwing treats a nonzero value as set.
 */
namespace Zalvaren.App.SerialNumberSearch.Contracts.Models
{
    public class SerialNumberFeatureInformation
    {
        public int FeatureId { get; set; }

        public string FeatureLabel { get; set; }

        public double FeatureValue { get; set; }
    }
}
