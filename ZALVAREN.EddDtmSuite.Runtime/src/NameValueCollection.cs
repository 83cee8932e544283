/*
 * Get reads through the dictionary indexer, so a missing key throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class NameValueCollection : Dictionary<string, string>
    {
        public string Get(string key)
        {
            return this[key];
        }
    }
}
