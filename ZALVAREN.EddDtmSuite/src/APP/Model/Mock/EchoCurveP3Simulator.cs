/*
 * Simulates the P3 echo curve transfer as a sequence of parameter reads and writes. The client
 * writes the curve selection, GUI id and packet size; the packet size write builds packets from
 * fixed sample bytes chosen by the device type id in DeviceModel.Context. The client then polls
 * the status until RequestDelay reads have passed, reads the packet count, and reads data items
 * that each return the packet at packetNo and advance it, with pointer and seek items around that.
 * Writing back the matching GUI id ends the transfer and resets it to 0. Most status and transfer
 * items answer use in the wrong direction with status 136.
 */
using System.Collections.Generic;
using System.Text;

using ByteArray = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray;

using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    public class EchoCurveP3Simulator : IEchoCurveSimulator
    {
        /// <summary>
        /// Built anew on each packet size write, keyed 0 to PacketCount - 1.
        /// </summary>
        Dictionary<int, byte[]> packets;
        public int PacketSize { get; set; }
        public int GUI_Id { get; set; }
        public int CurveSelection { get; set; }
        public int Status143BeforeRequest { get; set; }
        public int RequestDelay { get; set; }
        public int PacketCount { get; set; }
        public bool GeneratePacketPointerError { get; set; }
        public DeviceDataModel DeviceModel { get; set; }

        /// <summary>
        /// Read position shared by the pointer, data and seek items. A successful data read or the
        /// pointer-error path advances it, and a seek write sets it directly. A new request or
        /// packet size write does not reset it.
        /// </summary>
        int packetNo = 0;

        /// <summary>
        /// The initial 2 holds until CreatePackets replaces it with the real count.
        /// </summary>
        public EchoCurveP3Simulator()
        {
            PacketCount = 2;
        }

        public bool Communicate(bool write, VvoDataItem item)
        {
            switch (item.Id)
            {
                case "EchoCurveRequest_CurveSelection":
                    if (write)
                    {
                        // Post-decrement: with Status143BeforeRequest at 2, the first two
                        // selection writes get status 143 and the third does not, while the
                        // counter keeps falling below zero. The selection is stored in every case.
                        if (Status143BeforeRequest-- > 0)
                        {
                            item.VvoStatus = 143;
                        }
                        CurveSelection = int.Parse(item.ToString());
                    }
                    break;
                case "EchoCurveRequest_XResolution":
                    break;
                // This write builds the packets, so DeviceModel must be set and this write must
                // come before any data read.
                case "EchoCurveRequest_PacketSize":
                    if (write)
                    {
                        PacketSize = int.Parse(item.ToString());
                        CreatePackets();
                    }
                    break;
                case "EchoCurveRequest_GUI_Id":
                    if (write) GUI_Id = int.Parse(item.ToString());
                    break;
                case "EchoCurveRequest_Timeout":
                case "EchoCurveRequest_FalseSignalCurveChangeCounter":
                case "EchoCurveRequest_OverfillingDetectionDataChangeCounter":
                    break;

                case "EchoCurveStatus_GUI_Id":
                case "GUI_ID_STATUS":
                    if (write) item.VvoStatus = 136;
                    else
                    {
                        (item as VvoDataItemInt).Value = GUI_Id;
                    }
                    break;
                // Each read decrements RequestDelay and reports 0 while it was above 0, else 1.
                // With RequestDelay 3, reads return 0, 0, 0, 1, and the counter keeps dropping
                // after that.
                case "EchoCurveStatus_Status":
                case "EC_Status":
                    if (write) item.VvoStatus = 136;
                    else
                    {
                        (item as VvoDataItemInt).Value = 1;
                        if (RequestDelay-- > 0) (item as VvoDataItemInt).Value = 0;
                    }
                    break;
                case "EchoCurveNumberOfPackages_PacketCount":
                case "PacketCount":
                    if (write) item.VvoStatus = 136; else (item as VvoDataItemInt).Value = PacketCount;
                    break;
                case "EchoCurveRead_PacketNumber":
                    if (write) item.VvoStatus = 136; else
                    {
                        // When GeneratePacketPointerError is set, the first pointer read after at
                        // least one packet has been read skips one packet ahead and clears the
                        // flag. The reported position and the next data read both move one
                        // further. Example: after packet 0 is read, packetNo is 1, and this read
                        // makes it 2.
                        if (packetNo > 0 && GeneratePacketPointerError)
                        {
                            packetNo++;
                            GeneratePacketPointerError = false;
                        }
                        (item as VvoDataItemInt).Value = packetNo;
                    }
                    break;
                case "EchoCurveRead_Data":
                    if (write) item.VvoStatus = 136; else
                    {
                        // Past the last packet, GetCurveData returns null and the item gets status
                        // 136 instead of data. packetNo advances only when data was returned.
                        var data = GetCurveData(packetNo);
                        if (data == null)
                            item.VvoStatus = 136;
                        else
                        {
                            packetNo++;
                            (item as VvoDataItemByteArray).Value = data;
                        }

                    }
                    break;

                case "EchoCurveTransmissionFinished_GUI_Id":
                case "GUI_ID_END":
                    if (write)
                    {
                        // Only the current GUI id ends the transfer by clearing it to 0; any other
                        // value gets 136 and leaves the id in place.
                        if ((item as VvoDataItemInt).Value == GUI_Id)
                        {
                            GUI_Id = 0;
                        }
                        else item.VvoStatus = 136;
                    }
                    else item.VvoStatus = 136;
                    break;
                case "EchoCurveSeek_PacketNumber":
                    if (write)
                    {
                        // The position is taken without a range check. A value at or beyond
                        // PacketCount makes the next data read answer 136.
                        packetNo = (item as VvoDataItemInt).Value;
                    }
                    else item.VvoStatus = 136;
                    break;
                default:
                    return false;
            }
            return true;

        }

        /// <summary>
        /// Splits the sample bytes into PacketSize chunks in order and zero-pads the last chunk.
        /// Example: 10 bytes with PacketSize 4 give 4, 4, and 2 bytes plus two zeros, so
        /// PacketCount is 3. When the length divides evenly, the leftover list is empty and still
        /// below PacketSize, so an all-zero packet is appended: 8 bytes with size 4 give 3 packets.
        /// </summary>
        private void CreatePackets()
        {
            int inc = 0;
            var sampleData = CreateSimuCurve(DeviceModel.Context.DeviceTypeId);
            packets = new Dictionary<int, byte[]>();
            var packet = new List<byte>();
            for (int i = 0; i < sampleData.Length; i++)
            {
                packet.Add(sampleData[i]);
                if (packet.Count == PacketSize)
                {
                    packets.Add(inc++, packet.ToArray());
                    packet.Clear();
                }
            }
            if (packet.Count < PacketSize)
            {
                for (int i = packet.Count; i < PacketSize; i++)
                { packet.Add(0); }
                packets.Add(inc++, packet.ToArray());

            }
            PacketCount = packets.Count;
        }

        /// <summary>
        /// Returns null once packetNo reaches PacketCount, and Communicate turns that into status
        /// 136.
        /// </summary>
        private byte[] GetCurveData(int packetNo)
        {
            if (packetNo >= PacketCount) return null;
            return packets[packetNo];
        }

        /// <summary>
        /// Chooses one of three fixed hex strings by device type id and converts it to bytes. The
        /// P3Functions family checks come first, then four exact ids, and anything else gets the
        /// last string. The choice decides the data length and so the packet count.
        /// </summary>
        public static byte[] CreateSimuCurve(string dtmId)
        {
            if (P3Functions.IsPuls64(dtmId) || P3Functions.IsPuls69(dtmId) || P3Functions.IsPuls2x(dtmId) || P3Functions.IsPuls42(dtmId) || P3Functions.IsPuls4x(dtmId))
            {
                var sb = new StringBuilder();
                sb.Append("0002031F3CE62DC73E9996D93C23D70A0000000000DD010E0000000000000000000029F9000180A160198CAC1A4E85FFF93FF82FFEA6BBAD6E7C01058FFFC5FFA2DDD801AE0539811F6017ABAC0F" +
                    "FEBFFF33FFD53FF98FFE57FF6BFFDB3FF98FFF62A5B32BCA0BFFD1FFF9A93A4FFFF1FFFAFFFFCFFFEBFFD9FFE0FFF97FFFCE85A56B2B5ACBA66B9BC6E1AAEB0BEA2FBE6ABFFED3FEFFFF9B7FF63FFF0FFFE1B0F0000C0035ED9D47D09615FB6FD0D40555597FFDDFFF55DEE70067C033F008A83AE5AC7FFF7FFF5FFFF0FFFE3FFF5B2700A4C02DF0011BCBFFFFFFF53FFDCA36D1B26D6B26DFC01B23E62DAFABFEFFB62F6BF91C257CDE9735BAE6F9BC400010031F3CE62DC73E9996D93C23D70A000000000064007800000000005B000000002AEA04D380A241A001AEBAAE89FFFD7FFAAFFD15E9D832BFAAAF" +
                    "FF52D76366FFFCBFFA27FD93FF9B7FEF7FFD47FEEFFF51FFBF7FFB8D257ADB17455FFFD5FFF9D60505FF437FE840BBFFFC2FFFFACFB92CCFFC53FE63FF98FFE63FF98FFE63FF98FFF7A0000801000100003" +
                    "EB4BF2B3E947DA13E81893742F0999A00000000419800000000000042C800000080001A734100000000003E99999A3E9996D93DCCCCCD000700040006000000000040012041F00000B60000003F800000000" +
                    "000BE9996D93F5A5F963EB496CC004020000000000000000000000000000000000000000000000000000000000000000000000000");
                return ByteArray.HexToBytes(sb.ToString());
            }
            else if (dtmId == "31180" || dtmId == "32180" || dtmId == "34180" || dtmId == "31181")
            {
                var sb = new StringBuilder();
                sb.Append("04000260BE712620471C40003F000000471C40003F4CCCCC471C40003F800000471C40003FA66666471C4000408EBC00471C4000BE712620C71C40003F000000C71C40003F4CCCCCC69C400" +
                    "03F800000C69C40003FA66666C69C4000408EBC00C69C4000000802000100003E743A223E65E41E3D75C28F47C5928D476E162C0000000042C80000000000000040023D3F8000003DA3D70A000000" +
                    "3E743A2200BC3C5DE03EFA1D103F8000003DA3D70A000000000000000000000000000000003F8CCCCD3F8000000000000000000101173CB6F1993FB8A8834298000000000000012E0212008B00084C91" +
                    "136BF155FA14C960062F03055F660A564EDBC2404276E8CCCD5244813A3BF5F23769541A0E1DD3090AFA717EC09FB767A339F2FBE57998BF56157F82A9E10DF812EFED97FF159FEE06FAF67064" +
                    "AC3D6F0652C07D603C01130456C0997027FC042FFDA2FF147FF98C036B00BE71FFB77FDBDFFE860049802AC7DFFEB97003FC006EDFFFEF28E4F0B010D43475D722E00AB8013C33174076636BF2F1B7" +
                    "6E482E619BE1BB99D40F0DAE25AB5FD5E582A1A7088ED15A9BBEE2BBEEDBFDFB558DD3A3810AC9ABE60C9FBA3294090E3239BDD8B2737FBD4634ADDCA76E235EEF5FA28091A34503205077082FC55" +
                    "7D3358C17246A9DD5FF7930BD2E976DCAA6FC7E478A06C5EDD095C374865256C8D141499B150BB497E2C7B00A0341A94E9D53F58DD23954AEFC44F99BD709" +
                    "000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000");
                return ByteArray.HexToBytes(sb.ToString());
            }
            else
            {
                var sb = "0002031f3db57e673fb41b7f3e23d70a00000000006f00e23f972a3900003dcccccd00500be17dbfe1813c0a6053163816c16e0f3081297ff9fbe9981eb7fb7ffadfb3fdfff642abfffff87ff8eb570ff35b996aba9cec06b564bd36640a54d1ef59a7fffc05cbb7421dc963642e58b512042869760355b8d73013192b5cc00b5bab5ed3e0542d53b4d7c90225ebd221800008010004003c3ea777683e7d151f3e881ecc42bc7ae100000000416e147b0000000042c80000003d4021311a401d9c133e973ea8420f5c290000000041147ae10000000042180459003e40436bbd404187c23e71fde042151eb80000000040570a3d00000000421e62ec003f407fc2df407e07393e71fdd041eb851f0000000041051eb80000000041f9ae790040012040a000000000000040800000003c00be3144913f53aedb3ea6ecfe0040000000";
                return ByteArray.HexToBytes(sb);
            }
        }


    }
}
