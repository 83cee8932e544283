/*
 * A titled group of product features, shown under one heading.
 */
using System.Collections.Generic;

namespace Zalvaren.App.SerialNumberSearch.Contracts.Models
{
    public class ProductFeatures
    {
        public string ProductFeatureTitle { get; set; }

        public List<Feature> Features { get; set; }
    }
}
