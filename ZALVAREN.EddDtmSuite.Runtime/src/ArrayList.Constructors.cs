using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// The constructor with an initial capacity that the trend of the device model (ZALVAREN.EddDtmSuite) uses.
    /// </summary>
    public partial class ArrayList
    {
        public ArrayList()
        {
        }

        public ArrayList(int capacity) : base(capacity)
        {
        }
    }
}
