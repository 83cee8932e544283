/*
 * Lets subclasses reach themselves as a List<T> through the protected List property, which returns
 * this same instance.
 */
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CollectionBase<T> : List<T>
    {
        protected List<T> List
        {
            get { return this; }
        }
    }
}
