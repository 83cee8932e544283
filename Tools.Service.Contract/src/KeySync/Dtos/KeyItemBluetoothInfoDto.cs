/*
 * The Bluetooth part of a key item: the PIN, advertising key and counter, with its own change date
 * and Deleted mark.
 */
using System;

namespace Tools.Service.Contract.KeySync.Dtos
{
    public class KeyItemBluetoothInfoDto
    {
        public bool Deleted { get; set; }
        public DateTime LastChangeDateUtc { get; set; }
        public string Pin { get; set; }
        public byte[] AdvertisingKey { get; set; }
        public long AdvertisingCounter { get; set; }
    }
}
