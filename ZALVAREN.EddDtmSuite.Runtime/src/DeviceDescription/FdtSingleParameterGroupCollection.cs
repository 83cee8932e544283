/*
 * Returns the first group in this list whose Name matches exactly, or null. Nested GroupItems are
 * not searched, so deeper groups need a walk.
 */
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class FdtSingleParameterGroupCollection : CollectionBase<FdtSingleParameterGroup>
        {
        public FdtSingleParameterGroup GetItemByName(string name)
            {
            for (int i = 0; i < this.List.Count; ++i)
                if (this.List[i].Name == name)
                    return this.List[i];
            return null;
            }
        }
    }
