/*
 * Only the change date of a key item's Bluetooth part, sent for comparison.
 */
using System;

namespace Tools.Service.Contract.KeySync.Dtos
{
    public class KeySyncItemBluetoothInfoDto
    {
        public DateTime LastChangeDateUtc { get; set; }
    }
}
