/*
 * Tests of AdvertisingPacketManager.ResolveManufacturerSpecificData. Every accepted packet starts
 * with 0x4D 0x04, and the third byte picks the packet class 1 to 8. Multi-byte numbers are read
 * little-endian from the following bytes. Another lead byte, a packet that is too short or an id
 * beyond 8 gives null.
 */
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.Tests
{
    public class AdvertisingPacketTests
    {
        private static AdvertisingInformation_PacketBase Parse(params byte[] data)
        {
            return AdvertisingPacketManager.ResolveManufacturerSpecificData(data);
        }

        [Fact]
        public void EachPacketNumberIsDecodedFromItsBytes()
        {
            // After id 1: one byte AdvertisingSet (2), then three 4-byte little-endian fields; 73
            // FD 02 00 reads as 0x2FD73 and 34 12 00 00 as 0x1234.
            var p1 = Assert.IsType<AdvertisingInformation_PacketNo1>(Parse(0x4D, 0x04, 0x01, 0x02, 0x62, 0, 0, 0, 0x73, 0xFD, 0x02, 0, 0x34, 0x12, 0, 0));
            Assert.Equal(2u, p1.AdvertisingSet);
            Assert.Equal(0x62u, p1.ManufacturerIdFromDeviceWithBluetooth);
            Assert.Equal(0x2FD73u, p1.DtmIdFromDeviceWithBluetooth);
            Assert.Equal(0x1234u, p1.DeviceTypeFromDeviceWithBluetooth);

            // The tag stops at the 0 byte, so the trailing 'x' is dropped, and the tab 0x09 comes
            // out as a space.
            var p2 = Assert.IsType<AdvertisingInformation_PacketNo2>(Parse(0x4D, 0x04, 0x02, 0x01, (byte)'T', 0x09, (byte)'1', 0, (byte)'x'));
            Assert.Equal(1u, p2.BluetoothConnectionInfo);
            Assert.Equal("T 1", p2.DeviceTag);

            var p3 = Assert.IsType<AdvertisingInformation_PacketNo3>(Parse(0x4D, 0x04, 0x03, (byte)'P', (byte)'U', (byte)'L', 0, 0, 0xAA, 0xBB));
            Assert.Equal("PUL", p3.DeviceName);

            // F8 2B 00 00 is 11256, and 40 42 0F 00 is 0x0F4240, which is 1000000.
            var p4 = Assert.IsType<AdvertisingInformation_PacketNo4>(Parse(0x4D, 0x04, 0x04, 0x62, 0, 0, 0, 0xF8, 0x2B, 0, 0, 0x40, 0x42, 0x0F, 0, 0x02, 0, 0, 0));
            Assert.Equal(0x62u, p4.ManufacturerIdFromSubdevice);
            Assert.Equal(11256u, p4.DtmIdFromSubDevice);
            Assert.Equal(1000000u, p4.SerialnumberFromSubDevice);
            Assert.Equal(2u, p4.DeviceTypeFromSubdevice);

            var p5 = Assert.IsType<AdvertisingInformation_PacketNo5>(Parse(0x4D, 0x04, 0x05, 0x11, 0x22));
            // Two data bytes are padded with zeros to a raw array of five bytes.
            Assert.Equal(new byte[] { 0x11, 0x22, 0, 0, 0 }, p5.RawData);

            var p6 = Assert.IsType<AdvertisingInformation_PacketNo6>(Parse(0x4D, 0x04, 0x06, 0x03, 0x01, 0x01, 0, 0));
            Assert.Equal(3u, p6.AdvertisingSet);
            Assert.Equal(257u, p6.NumericSerialnumber);

            // 05 01 00 00 reads little-endian as 0x0105, which is 261.
            var p7 = Assert.IsType<AdvertisingInformation_PacketNo7>(Parse(0x4D, 0x04, 0x07, 0x62, 0, 0, 0, 0xF8, 0x2B, 0, 0, 0x05, 0x01, 0, 0));
            Assert.Equal(11256u, p7.DtmIdFromDeviceWithBluetooth);
            Assert.Equal(261u, p7.DeviceTypeFromDeviceWithBluetooth);

            var p8 = Assert.IsType<AdvertisingInformation_PacketNo8>(Parse(0x4D, 0x04, 0x08, 0x7F));
            Assert.Equal(8, p8.AdvertisingPaketId);
            Assert.Equal(0x7F, p8.RawData[0]);
        }

        [Fact]
        public void ForeignShortOrUnknownPacketsGiveNothing()
        {
            Assert.Null(Parse(0x4C, 0x04, 0x02, 0x01, 0x41));
            // Packet 1 with only two bytes after the id is too short and gives null.
            Assert.Null(Parse(0x4D, 0x04, 0x01, 0x02, 0x62));
            Assert.Null(Parse(0x4D, 0x04, 0x09, 0x00));
            Assert.Null(Parse(0x4D, 0x04, 0x02));
        }
    }
}
