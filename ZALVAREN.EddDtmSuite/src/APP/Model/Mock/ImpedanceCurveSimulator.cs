/*
 * Simulates an impedance curve transfer through the same request, status, packet count, read, seek
 * and finish sequence as the P3 echo curve simulator, under ImpedanceCurve item names. Packets are
 * cut from one fixed sample curve when the packet size is written, independent of device type, and
 * packetNo carries the read position across calls. Items used in the wrong direction get status
 * 136, and unknown ids make Communicate return false.
 */
using System.Collections.Generic;
using System.Text;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    class ImpedanceCurveSimulator
    {
        /// <summary>
        /// Rebuilt on each packet size write; keys run from 0 to PacketCount - 1.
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
        /// A successful data read, the pointer-error path, or a pointer write moves this position;
        /// nothing resets it between transfers.
        /// </summary>
        int packetNo = 0;

        public ImpedanceCurveSimulator()
        {
            PacketCount = 2;
        }

        public bool Communicate(bool write, VvoDataItem item)
        {
            switch (item.Id)
            {
                case "ImpedanceCurveRequest_CurveSelection":
                    if (write)
                    {
                        // Post-decrement: the first Status143BeforeRequest selection writes get
                        // status 143, and the selection is still stored.
                        if (Status143BeforeRequest-- > 0)
                        {
                            item.VvoStatus = 143;
                        }
                        CurveSelection = int.Parse(item.ToString());
                    }
                    break;
                case "ImpedanceCurveRequest_XResolution":
                    break;
                case "ImpedanceCurveRequest_PacketSize":
                    if (write)
                    {
                        // Building packets here means this write must come before any data read.
                        PacketSize = int.Parse(item.ToString());
                        CreatePackets();
                    }
                    break;
                case "ImpedanceCurveRequest_GUI_Id":
                    if (write) GUI_Id = int.Parse(item.ToString());
                    break;
                case "ImpedanceCurveRequest_Timeout":
                    break;

                case "ImpedanceCurveStatus_GUI_Id":
                    if (write) item.VvoStatus = 136;
                    else
                    {
                        (item as VvoDataItemInt).Value = GUI_Id;
                    }
                    break;
                case "ImpedanceCurveStatus_Status":
                    if (write) item.VvoStatus = 136;
                    else
                    {
                        (item as VvoDataItemInt).Value = 1;
                        // Reads report 0 for as many reads as RequestDelay started with, then 1.
                        // For example, a delay of 2 gives 0, 0, 1.
                        if (RequestDelay-- > 0) (item as VvoDataItemInt).Value = 0;
                    }
                    break;
                case "ImpedanceCurvePacketCount_PacketCount":
                    if (write) item.VvoStatus = 136; else (item as VvoDataItemInt).Value = PacketCount;
                    break;
                case "ImpedanceCurvePacketRead_PacketNumber":
                    if (write) item.VvoStatus = 136; else
                    {
                        // One-shot skip: with the flag set and at least one packet read, this read
                        // moves the position one packet ahead and clears the flag.
                        if (packetNo > 0 && GeneratePacketPointerError)
                        {
                            packetNo++;
                            GeneratePacketPointerError = false;
                        }
                        (item as VvoDataItemInt).Value = packetNo;
                    }
                    break;
                case "ImpedanceCurvePacketRead_Data":
                    if (write) item.VvoStatus = 136; else
                    {
                        // Advances only when a packet exists; past the end the item gets 136
                        // instead.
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

                case "ImpedanceCurveTransmissionFinished_GUI_Id":
                    if (write)
                    {
                        // The transfer ends only when the written id matches the current one,
                        // which resets the id to 0.
                        if ((item as VvoDataItemInt).Value == GUI_Id)
                        {
                            GUI_Id = 0;
                        }
                        else item.VvoStatus = 136;
                    }
                    else item.VvoStatus = 136;
                    break;
                case "ImpedanceCurvePacketPointer_PacketNumber":
                    if (write)
                    {
                        // No range check: a value at or beyond PacketCount makes the next data
                        // read answer 136.
                        packetNo = (item as VvoDataItemInt).Value;
                    }
                    else item.VvoStatus = 136;
                    break;
                default:
                    return false;
            }
            return true;

        }

        private byte[] GetCurveData(int packetNo)
        {
            if (packetNo >= PacketCount) return null;
            return packets[packetNo];
        }

        /// <summary>
        /// Cuts the sample into PacketSize chunks and zero-pads the final chunk. When the length
        /// divides evenly, an extra all-zero packet is still added, because the empty leftover is
        /// below PacketSize.
        /// </summary>
        private void CreatePackets()
        {
            int inc = 0;
            var sampleData = CreateSimuCurve();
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
        /// Returns the same fixed bytes on every call, parsed from the hex text.
        /// </summary>
        public static byte[] CreateSimuCurve()
        {
            var sb = new StringBuilder();
            sb.Append("000100000001000027102710271019E827101E90271013EC2710219827102265" +
                "07E5000001000026F026F026EE26E226DC26D326CA26C026BA26B426A5" +
                "26952683266E265F264B263726282614260025F125D825C725B125982587256825532537251F250624EC24CD24B724992483246524462428241223F423D523B0238F23" +
                "67234223142" +
                "2E622B8227E224A220421C6217F213320E52098203D1F" +
                "E11F841F211EBF1E511DE01D661CE81C5F1BC21B1C1A65199A18C317D816CE15BE14A4137312" +
                "2F10F10FA90E5F0D1D0BED0AD609DC090F086D080A07E508020866091E0A100B3B0CA20E3C0FE511A41375154A1705000000000000000000000000000000");
            return ByteArray.HexToBytes(sb.ToString());
        }

    }
}
