/*
 * Extends a list of objects with conversions to typed arrays. Each CopyTo unboxes every element
 * with a direct cast, so an element must hold exactly the target type; a boxed long copied into an
 * int[] throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public partial class ArrayList : List<Object>
    {
        /// <summary>
        /// Builds an array of the given element type with Count slots and fills it index by index;
        /// Array.SetValue throws when an element does not fit that type.
        /// </summary>
        public Object ToArray(Type type)
        {
            Array arr = Array.CreateInstance(type, this.Count);
            for( int i = 0; i < this.Count; i++ )
            {
                arr.SetValue(this[i], i);
            }
            return arr;
        }

        /// <summary>
        /// The target must hold at least Count items, and each element lands at the same index it
        /// has in the list.
        /// </summary>
        public void CopyTo(int[] ret)
        {
            int len = this.Count;
            for( int i = 0; i < len; i++ )
            {
                ret[i] = (int)this[i];
            }
        }

        public void CopyTo(char[] ch)
        {
            int len = this.Count;
            for( int i = 0; i < len; i++ )
            {
                ch[i] = (char)this[i];
            }
        }

        public void CopyTo(byte[] b)
        {
            int len = this.Count;
            for( int i = 0; i < len; i++ )
            {
                b[i] = (byte)this[i];
            }
        }

        public void CopyTo(short[] b)
        {
            int len = this.Count;
            for( int i = 0; i < len; i++ )
            {
                b[i] = (short)this[i];
            }
        }

        /// <summary>
        /// Copies count elements starting at list position index into b starting at arrayIndex; for
        /// example index 2, arrayIndex 0 and count 3 move items 2 to 4 into b[0] to b[2].
        /// </summary>
        public void CopyTo( int index, short[] b, int arrayIndex, int count)
        {
            int len = this.Count;
            for( int i = 0; i < count; i++ )
            {
                b[i + arrayIndex] = (short)this[i+index];
            }
        }
    }
}
