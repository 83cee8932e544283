/*
 * Searches a list of EventListParameterLabel entries by derived name or by VVO2 index.
 */
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class EventListParameterLabelCollection : CollectionBase<EventListParameterLabel>
        {
        /// <summary>
        /// Returns the first entry whose derived Name (index, sub-index and bus type joined by
        /// dots) matches exactly, or null.
        /// </summary>
        public EventListParameterLabel GetItemByName(string name)
            {
            for (int i = 0; i < this.List.Count; ++i)
                if (this.List[i].Name == name)
                    return this.List[i];
            return null;
            }

        /// <summary>
        /// Builds a new collection of the matching entries in their original order. No match gives
        /// an empty collection, not null.
        /// </summary>
        public EventListParameterLabelCollection GetAFilteredVVO2Collection(string vvo2Index)
            {
            EventListParameterLabelCollection collection = new EventListParameterLabelCollection();
            for (int i = 0; i < this.List.Count; ++i)
                {
                if (this.List[i].Vvo2Index == vvo2Index)
                    collection.Add(this.List[i]);
                }
            return collection;
            }
        }
    }
