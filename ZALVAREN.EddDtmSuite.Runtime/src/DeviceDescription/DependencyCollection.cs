/*
 * Lookups over a list of Dependency entries; each returns the first match in list order, or null.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class DependencyCollection : CollectionBase<Dependency>
        {
        public Dependency GetItemByName(string name)
            {
            for (int i = 0; i < this.List.Count; ++i)
                if (this.List[i].Name == name)
                    return this.List[i];
            return null;
            }

        /// <summary>
        /// Both sides are lowercased, so the match ignores case and deviceType must not be null.
        /// DeviceTypes is compared as a whole string, so "*" matches only "*".
        /// </summary>
        public Dependency GetItemByDeviceType(string deviceType)
            {
            for (int i = 0; i < this.List.Count; ++i)
                if (this.List[i].DeviceTypes.ToLower() == deviceType.ToLower())
                    return this.List[i];
            return null;
            }
        }
    }
