using System.Collections.Generic;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;

namespace Zalvaren.App.SerialNumberSearch.Contracts.DataObjects
{
    public class SerialNumberDto
    {
        public string SerialNumber { get; set; }

        public List<SerialNumberInfo> SerialNumberInfos { get; set; }

        /// <summary>
        /// Filled after the search by the caller that fetches the features.
        /// </summary>
        public List<SerialNumberFeatureInformation> SerialNumberFeatureInfos { get; set; }
    }
}
