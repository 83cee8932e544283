using DataSystemWebConnector.Enumerations;
using System;

namespace DataSystemWebConnector
{
    /// <summary>
    /// Settings read by the RestClient constructor.
    /// </summary>
    public class Configuration
    {
        public IVdsLogger Logger { get; set; }
        public string MyZalvarenUsername { get; set; }
        public string MyZalvarenPassword { get; set; }
        /// <summary>
        /// Relative paths such as "api/..." are resolved against this address.
        /// </summary>
        public Uri BaseAdress { get; set; }
        public LanguageCode Language { get; set; }
    }
}
