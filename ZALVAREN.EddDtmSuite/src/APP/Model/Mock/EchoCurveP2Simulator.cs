/*
 * Simulates a device's P2 echo curve loader by answering parameter reads and writes from memory.
 * The constructor fills a table of curves keyed by curve id, each with a sampling rate and byte
 * content, and picks one of two RwkLog contents by the first character of the dtm id. Communicate
 * dispatches on the item id. Fixed range and limit values are copied into the item, and curve
 * request items drive a per-curve countdown. Packet, packet count and sampling rate reads look up
 * the curve and packet index through the device model's EchoLoaderCurveIdRef and
 * EchoLoaderCurvePacketRef variables, so DeviceModel must be set before those items are handled.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using static ZALVAREN.EddDtmSuite.APP.Model.Communication.EchoCurveLoaderP2;

using ByteArray = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    internal class EchoCurveP2Simulator : IEchoCurveSimulator
    {
        /// <summary>
        /// Filled once in the constructor and only read afterwards. Only the ids added there can be
        /// looked up; any other id read from EchoLoaderCurveIdRef makes the dictionary indexer
        /// throw KeyNotFoundException.
        /// </summary>
        Dictionary<EchoCurvesId, CurveP2Sim> curves;

        /// <summary>
        /// Supplies the curve id and packet index variables. It stays null until assigned, and
        /// every packet, sampling rate, packet count and false echo item needs it.
        /// </summary>
        public DeviceDataModel DeviceModel { get; set; }

        /// <summary>
        /// These values are copied into the item on every access of the matching id, read or write
        /// alike, and Communicate never changes them.
        /// </summary>
        float OperationRangeMax = 28.287405f;
        float MeasRangeMax = 30f;

        float CableLength = 0f;

        /// <summary>
        /// One value answers all four range limit items: start and end, minimum and maximum.
        /// </summary>
        float Grenzwert_Bereichseingrenzung = 30f;

        int EchoLoaderLevelEchoState = 0;
        int EchoLoaderLevelEchoId = 1;

        int LabParamUword30 = 200;

        /// <summary>
        /// dtmId only selects the RwkLog content: ids beginning with "3" get the first string, all
        /// others the second. Sechos gets 32 zero bytes, which is two packets of 16. Echos keeps
        /// the empty array from the CurveP2Sim constructor, so it reports zero packets and a
        /// sampling rate of 0.
        /// </summary>
        public EchoCurveP2Simulator(string dtmId)
        {
            curves = new Dictionary<EchoCurvesId, CurveP2Sim>();

            curves.Add(EchoCurvesId.Blp,
                new CurveP2Sim() { Id = EchoCurvesId.Blp, SamplingRate = 0.01326f, Curve = ByteArray.HexToBytes("0f00017606fea3f8bfda7f4cfd4f006c38b0fac3870afc1bf02a000000000000") });
            curves.Add(EchoCurvesId.RwkLin,
                new CurveP2Sim() { Id = EchoCurvesId.RwkLin, SamplingRate = 0.01326f, Curve = ByteArray.HexToBytes("7e00018605fdafe95ceab0baffcf0c093fdb7fcdffd7ff58364fa0d80c2ff57fb7e04581f95708b80e40a1ffadf0851c6f56bb8019fff9ffb431ba3056e1c3805221059ad7aec08f00081aedaac1124478046242050a09805f444038662e8eac24461c09000000000000000000000000") });
            curves.Add(EchoCurvesId.Swk,
                new CurveP2Sim() { Id = EchoCurvesId.Swk, SamplingRate = 0.01326f, Curve = ByteArray.HexToBytes("7e00018606fea7f66c9b4efcac026113d32c01e5c79b0d3fdaff6aec98504e54a37beae660d7d8c2dd745be00ac04502040064bf7dcc8c4012fdb4381060c03322233804400ccce224220ece0223c07800000000000000000000000000000000") });
            curves.Add(EchoCurvesId.Ek,
                new CurveP2Sim() { Id = EchoCurvesId.Ek, SamplingRate = 0.05167f, Curve = ByteArray.HexToBytes("96000053ff6ffaff8ff81600001b0000000000000000006000080006000010000000c00000010000000006000000400000000000c02000000000000000000000") });

            if (dtmId.StartsWith("3"))
                curves.Add(EchoCurvesId.RwkLog,
                    new CurveP2Sim() { Id = EchoCurvesId.RwkLog, SamplingRate = 0.01509f, Curve = ByteArray.HexToBytes("7e0000000001a30fbfd1033a87f75c0579e065a3f6ffe1888fd3e3000c07ff03091fb80000000061d2b7e4000000000001874ad5ffbff000c047fe0000000000000000000000000000000000000000007e00018905fdabe90ceb30baffcf0c193fdc7fc7ffcfff7835e003fffb60329fd77edd810608075822e0370687feb7c21462bd5aee0065fff7fed0c2e8c06b870e00c984166bdcbe71e0093adfb161e2488f00c48444a1c030654becf020993a3a009818f02200000000000000000000") });

            else
                curves.Add(EchoCurvesId.RwkLog,
                    new CurveP2Sim() { Id = EchoCurvesId.RwkLog, SamplingRate = 0.01509f, Curve = ByteArray.HexToBytes("02020052bff712e9fc9147177bd2f7b1005999809b6182000c30182180400030000000000000180002000180080000180400000030000010000000030010000c4030030080180400006080c00010030000080c80180080002180180000002000c86000080000000c00010000000190000006406406000406080180400006000000000400030400000000006000400000190000006000002000182000190030080182000000c00080000086000030002000c00010c00002000000000000000000c8000003200000000640000000000000") });

            curves.Add(EchoCurvesId.Sek,
                new CurveP2Sim() { Id = EchoCurvesId.Sek, SamplingRate = 0.05f, Curve = ByteArray.HexToBytes("51514e474746454444413e38342e262525201d1b171515150101010101010101") });
            curves.Add(EchoCurvesId.Sechos,
                new CurveP2Sim() { Id = EchoCurvesId.Sechos, Curve = new byte[32] });
            curves.Add(EchoCurvesId.Echos,
                new CurveP2Sim() { Id = EchoCurvesId.Echos });


        }

        /// <summary>
        /// Returns true for every id it recognises and false otherwise, leaving an unknown item
        /// untouched. For most ids the write flag is ignored, and Value is overwritten even on a
        /// write; only the range limit start/end ids and the curve request ids look at it. Each
        /// case casts with as, so an item of another type yields null and a NullReferenceException.
        /// </summary>
        public bool Communicate(bool write, VvoDataItem item)
        {
            switch(item.Id)
            {
                case "OperationRangeMax":
                    (item as VvoDataItemFloat).Value = OperationRangeMax;
                    break;
                case "MeasRangeMax":
                    (item as VvoDataItemFloat).Value = MeasRangeMax;
                    break;
                case "Grenzwert_BereichseingrenzungStart_Min":
                case "Grenzwert_BereichseingrenzungStart_Max":
                case "Grenzwert_BereichseingrenzungEnd_Min":
                case "Grenzwert_BereichseingrenzungEnd_Max":
                    (item as VvoDataItemFloat).Value = Grenzwert_Bereichseingrenzung;
                    break;
                // A write of a range limit is accepted by clearing its status; a read leaves the
                // item unchanged.
                case "BereichseingrenzungStart":
                case "BereichseingrenzungEnde":
                    if (write) (item as VvoDataItemFloat).VvoStatus = 0;
                    break;

                case "CableLength":
                    (item as VvoDataItemFloat).Value = CableLength;
                    break;
                case "EchoLoaderLevelEchoState":
                    (item as VvoDataItemInt).Value = EchoLoaderLevelEchoState;
                    break;
                case "EchoLoaderLevelEchoId":
                    (item as VvoDataItemInt).Value = EchoLoaderLevelEchoId;
                    break;
                // Curve request items go through CommRequest: a write arms a countdown, and each
                // later read steps it down and reports 1 while it is pending and 0 once it is
                // done.
                case "EchoLoaderCurveRequestRwkLog":
                    curves[EchoCurvesId.RwkLog].CommRequest(item as VvoDataItemInt, write, RequestDelay);
                    break;
                case "EchoLoaderCurveRequestRwkLin":
                    curves[EchoCurvesId.RwkLog].CommRequest(item as VvoDataItemInt, write, RequestDelay);
                    break;
                case "EchoLoaderCurveRequestBlp":
                    curves[EchoCurvesId.RwkLog].CommRequest(item as VvoDataItemInt, write, RequestDelay);
                    break;
                case "EchoLoaderCurveRequestSwk":
                    curves[EchoCurvesId.RwkLog].CommRequest(item as VvoDataItemInt, write, RequestDelay);
                    break;
                case "LabParamUword30":
                    (item as VvoDataItemInt).Value = LabParamUword30;
                    break;
                case "EchoLoaderCurveRequestSechos":
                case "EchoLoaderCurveRequestEchos":
                    curves[EchoCurvesId.RwkLog].CommRequest(item as VvoDataItemInt, write, RequestDelay);
                    break;
                case "EchoLoaderCurveRequestEk":
                    curves[EchoCurvesId.RwkLog].CommRequest(item as VvoDataItemInt, write, RequestDelay);
                    break;
                // These three reads use the curve whose id the device model holds in
                // EchoLoaderCurveIdRef, so that variable must be set first.
                case "EchoLoaderCurvePacketCount":
                    (item as VvoDataItemInt).Value = curves[GetCurveIdx()].PacketCount;
                    break;
                case "EchoLoaderCurveSamplingRate":
                    (item as VvoDataItemFloat).Value = curves[GetCurveIdx()].SamplingRate;
                    break;
                // The packet index comes from EchoLoaderCurvePacketRef. GetPacket zero-fills
                // positions past the curve end instead of failing.
                case "EchoLoaderCurvePacket":
                    (item as VvoDataItemByteArray).Value = curves[GetCurveIdx()].GetPacket(DeviceModel.DevData.GetVariable("EchoLoaderCurvePacketRef").ValueInt);
                    break;
                // Echo packet items are accepted and return true without touching the item.
                case "EchoLoaderEchoPacket":
                    break;
                case "EchoLoaderEchoPacketAdd":
                    break;
                // The packet reference selects the false echo entry: index 0 and index 1 each have
                // a fixed set of values, and any other index gives 0.
                case "EchoLoaderFalseEchoPacket.Id":
                case "EchoLoaderFalseEchoPacket.Start":
                case "EchoLoaderFalseEchoPacket.End":
                case "EchoLoaderFalseEchoPacket.Amplitude":
                case "EchoLoaderFalseEchoPacket.Probability":
                    (item as VvoDataItemInt).Value = EchoLoaderFalseEchoValue(item.Id, DeviceModel.DevData.GetVariable("EchoLoaderCurvePacketRef").ValueInt);
                    break;
                // Both gradient items read 200, on write as well.
                case "GradientFSTback":
                case "GradientFSTFront":
                    (item as VvoDataItemInt).Value = 200;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Maps a field name and entry index to a fixed number. Example: no = 1 with
        /// EchoLoaderFalseEchoPacket.Start gives 50. no = 2, or an id not listed, falls through to
        /// the final return 0.
        /// </summary>
        private int EchoLoaderFalseEchoValue(string id, int no)
        {
            if (no == 0)
            {
                switch (id)
                {
                    case "EchoLoaderFalseEchoPacket.Id": return 0;
                    case "EchoLoaderFalseEchoPacket.Start": return 300;
                    case "EchoLoaderFalseEchoPacket.End": return 400;
                    case "EchoLoaderFalseEchoPacket.Amplitude": return 55;
                    case "EchoLoaderFalseEchoPacket.Probability": return 100;
                }
            }
            if (no == 1)
            {
                switch (id)
                {
                    case "EchoLoaderFalseEchoPacket.Id": return 1;
                    case "EchoLoaderFalseEchoPacket.Start": return 50;
                    case "EchoLoaderFalseEchoPacket.End": return 60;
                    case "EchoLoaderFalseEchoPacket.Amplitude": return 80;
                    case "EchoLoaderFalseEchoPacket.Probability": return 100;
                }
            }
            return 0;
        }

        /// <summary>
        /// The cast accepts any integer, so a value with no curve entry only fails at the
        /// dictionary lookup.
        /// </summary>
        private EchoCurvesId GetCurveIdx()
        {
            return (EchoCurvesId)DeviceModel.DevData.GetVariable("EchoLoaderCurveIdRef").ValueInt;
        }

        public bool GeneratePacketPointerError { get; set; }

        /// <summary>
        /// Passed to CommRequest, where it is added to the written request value and lengthens the
        /// countdown.
        /// </summary>
        public int RequestDelay { get; set; }

        public int Status143BeforeRequest { get; set; }
    }
    /// <summary>
    /// One simulated curve. Its bytes are served in 16-byte packets, and CurveRequest holds the
    /// countdown that CommRequest drives.
    /// </summary>
    class CurveP2Sim
    {
        public ZALVAREN.EddDtmSuite.APP.Model.Communication.EchoCurveLoaderP2.EchoCurvesId Id { get; set; }
        public int CurveRequest { get; set; }

        public byte[] Curve { get; set; }

        public int RequestDelay { get; set; }

        /// <summary>
        /// Counts whole packets only: integer division drops a trailing partial packet. For
        /// example, 40 bytes give 2 packets, and the empty default gives 0.
        /// </summary>
        public int PacketCount
        {
            get { return Curve.Length / 16; }
        }
        public float SamplingRate { get; set; }


        /// <summary>
        /// Starts with an empty array so that PacketCount and GetPacket work on a curve that never
        /// receives data.
        /// </summary>
        public CurveP2Sim()
        {
            Curve = new byte[0];
        }

        /// <summary>
        /// A write sets the countdown to the written value plus the delay. Each read lowers it by
        /// one and reports 1 while it is still above 0, else 0. Example: written value 1 with delay
        /// 2 sets 3, and the following reads return 1, 1, 0, 0.
        /// </summary>
        internal void CommRequest(VvoDataItemInt vvoDataItemInt, bool write, int requestDelay)
        {
            if (write)
            {
                RequestDelay = requestDelay;
                CurveRequest = vvoDataItemInt.Value + RequestDelay;
            }
            else
            {
                CurveRequest--;
                // The clamp stops extra reads after completion from going negative, so they keep
                // reporting 0.
                if (CurveRequest < 0) CurveRequest = 0;
                vvoDataItemInt.Value = CurveRequest == 0 ? 0 : 1;
            }
        }

        /// <summary>
        /// Copies bytes p*16 through p*16+15 and leaves zeros for any position past the curve end.
        /// A partial last packet, or an index beyond the curve, therefore comes back zero-filled
        /// instead of throwing. Example: a 40-byte curve with p = 2 yields bytes 32 to 39 followed
        /// by eight zeros.
        /// </summary>
        internal byte[] GetPacket(int p)
        {
            var start = p * 16;
            var data = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                if (i + start < Curve.Length) data[i] = Curve[i + start];
            }
            return data;
        }
    }

}
