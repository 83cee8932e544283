/*
 * Returns the first FdtSingleParameter whose Name matches exactly and case-sensitively, or null
 * when none does.
 */
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class FdtSingleParameterCollection : CollectionBase<FdtSingleParameter>
        {
        public FdtSingleParameter GetItemByName(string name)
            {
            for (int i = 0; i < this.List.Count; ++i)
                if (this.List[i].Name == name)
                    return this.List[i];
            return null;
            }
        }
    }
