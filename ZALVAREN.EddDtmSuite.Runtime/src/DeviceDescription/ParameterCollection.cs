/*
 * Parameter list with a name indexer: reads ignore case, writes replace or append.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class ParameterCollection : CollectionBase<Parameter>
        {
        public Parameter this[string name]
            {
            get
                {
                // Reads go through the case-insensitive lookup and give null when the name is
                // absent.
                return GetItemByName(name);
                }
            set
                {
                // Writes replace the first entry whose Name matches exactly, or append when none
                // does. Because reads ignore case and writes do not, list["speed"] = p appends
                // beside an existing "Speed".
                for (int i = 0; i < this.List.Count; i++)
                    {
                    if (this.List[i].Name == name)
                        {
                        this.List[i] = value;
                        return;
                        }
                    }
                this.List.Add(value);
                }
            }

        public Parameter GetItemByName(string name)
            {
            // Both names are uppercased before comparing, so name must not be null.
            for (int i = 0; i < this.List.Count; ++i)
                if (this.List[i].Name.ToUpper() == name.ToUpper())
                    return this.List[i];
            return null;
            }
        }
    }
