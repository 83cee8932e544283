using System;
using System.Collections.Generic;
using NormeBex.Contracts.SET.Enums;

namespace NormeBex.Contracts.SET.Models
{
    /// <summary>
    /// Container for detailed key syncing information, eg. tcp or user id
    /// </summary>
    public class KeySyncSubDetailContainer
    {
        public string Description { get; set; }

        /// <summary>
        /// Marks the sub-detail as deleted without taking it out of the collection.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// The property shares the name of its enum type, so inside this class that name can refer
        /// to either.
        /// </summary>
        public KeySyncSubItemTypeEnum KeySyncSubItemTypeEnum { get; set; }

        /// <summary>
        /// Which Values should be shown in the details.
        /// Key: Name of detail (eg. Tcp)
        /// Value: the value of the detail (eg. 12)
        /// </summary>
        public IDictionary<string, string> SubDetailItemsToShow { get; set; }

        /// <summary>
        /// Position of this sub-detail within its list.
        /// </summary>
        public int Index { get; set; }
    }
}
