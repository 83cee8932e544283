/*
 * Wraps a plain SerialNumberInfo by copying its settable properties and then attaching the feature
 * information list. IsSil and IsWhg are answered from that list. A feature counts when its label
 * contains "SIL" or "WHG" in any case and its value is nonzero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalvaren.App.SerialNumberSearch.Contracts.Models
{
    /// <summary>
    /// A serial number item together with its feature information, which tells whether the SIL or
    /// WHG proof test applies.
    /// </summary>
    public class SerialNumberInfoSwing : SerialNumberInfo
    {
        public SerialNumberInfoSwing(SerialNumberInfo serialNumberInfo,
                                     List<SerialNumberFeatureInformation> serialNumberFeatureInformations)
        {
            // Copies every public settable property of the base type, so ProductName, Tag and the
            // document lists carry over. The read-only ProductType, IsSil and IsWhg are left out.
            // List properties end up referencing the same lists as the source.
            foreach (var property in typeof(SerialNumberInfo).GetProperties().Where(p => p.CanWrite))
            {
                property.SetValue(this, property.GetValue(serialNumberInfo));
            }

            // A null list becomes an empty one, which makes both IsSil and IsWhg false instead of
            // failing.
            SerialNumberFeatureInformations = serialNumberFeatureInformations ?? new List<SerialNumberFeatureInformation>();
        }

        public List<SerialNumberFeatureInformation> SerialNumberFeatureInformations { get; }

        public override bool IsSil => HasFeature("SIL");

        public override bool IsWhg => HasFeature("WHG");

        /// <summary>
        /// For example, a feature labelled "SIL level" with value 2 makes IsSil true. With value 0
        /// it does not count, and a null label never matches.
        /// </summary>
        private bool HasFeature(string label) =>
            SerialNumberFeatureInformations.Any(x => x.FeatureLabel?.IndexOf(label, StringComparison.OrdinalIgnoreCase) >= 0 &&
                                                     x.FeatureValue != 0);
    }
}
