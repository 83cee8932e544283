namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// CRC-16 with the reflected polynomial 0xA001 (0x8005), as sent low byte first.
    /// </summary>
    public static class Crc16
    {
        public static ushort CalculateCrc(byte[] data, int length, ushort seed = 0xffff)
        {
            ushort crc = seed;
            for (int i = 0; i < length && i < data.Length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }
    }
}
