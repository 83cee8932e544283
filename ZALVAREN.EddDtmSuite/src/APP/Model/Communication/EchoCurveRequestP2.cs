/*
 * Holds the data exchanged when echo curves are requested over the P2 protocol, plus a trapezoid
 * model of a single echo. A request carries the selected curves, the diagram and the resolution,
 * and collects one CurveDataP2 per returned curve in ResponseData. The derived request and diagram
 * types add string fields for the false signal storage. CurveDataP2 keeps raw sample arrays with
 * their step width and range limits, and can turn them into one semicolon-separated false echo
 * curve record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    /// <summary>
    /// Models an echo as a trapezoid: zero at Start0, rising linearly to Amplitude at Start1, flat
    /// up to End1, then falling back to zero at End0.
    /// </summary>
    internal class Fecho
    {
        /// <summary>
        /// Edge slopes in amplitude per unit of x; the constructor never stores zero here, so the
        /// divisions that derive Start0 and End0 stay finite.
        /// </summary>
        double slStart;
        double slEnd;

        public double Amplitude
        {
            get; set;
        }
        public double Start0
        {
            get; set;
        }
        public double Start1
        {
            get; set;
        }
        public double End1
        {
            get; set;
        }
        public double End0
        {
            get; set;
        }

        public Fecho(double slStart, double slEnd, double start, double end, double amp)
        {
            // A zero slope would make the foot points infinite, so 200 is used instead.
            if (slStart == 0)
                slStart = 200;
            if (slEnd == 0)
                slEnd = 200;
            Amplitude = amp;
            Start1 = start;
            End1 = end;
            this.slEnd = slEnd;
            this.slStart = slStart;

            // The foot points lie where the edges reach zero: with amp 100, slStart 200 and start
            // 5, Start0 is 5 - 100/200 = 4.5; with end 8 and slEnd 200, End0 is 8.5.
            Start0 = Start1 - Amplitude / slStart;
            End0 = End1 + Amplitude / slEnd;
        }

        /// <summary>
        /// Returns the trapezoid height at x, and the result is continuous: in the example above, x
        /// = 4.75 gives 200 * 0.25 = 50, and at Start1 the result equals Amplitude.
        /// </summary>
        public double GetAmplitude(double x)
        {
            // The foot points themselves, and every position outside them, yield zero.
            if (x <= Start0 || x >= End0)
                return 0;
            double retVal;
            if (x < Start1)
            {
                retVal = slStart * (x - Start0);
            }
            else if (x > End1)
            {
                retVal = slEnd * (End0 - x);
            }
            else
            {
                retVal = Amplitude;
            }

            return retVal;
        }
    }

    /// <summary>
    /// Klasse für das Anfordern von Echokurven im P2 Protokoll
    /// </summary>
    public class EchoCurveRequestP2
    {
        public EchoCurve.EchoCurvesSelection Curves { get; set; }
        public EchoDiagramP2 Data { get; set; }
        public EchoCurveTypes.Resolution XResolution { get; set; }
        public bool LoadFalseSignalStorage { get; set; }
        public List<CurveDataP2> ResponseData { get; set; }
    }

    /// <summary>
    /// Erweiterung der klasse für den mit den Geräteeigenen Echokurven geladenen Störechospeicher
    /// </summary>
    internal class EchoCurveRequestP2WithFalseSignalStorage : EchoCurveRequestP2
    {
        public string FalseSignalScanRate { get; internal set; }
        public string SerializedFalseEchoCurve { get; set; }
        public string SerializedManualFalseEchos { get; set; }
    }

    /// <summary>
    /// Datenstruktur, um Beziehung einer Kurve und einer Dtmnotation darzustellen
    /// </summary>
    public class CurveDataP2
    {
        /// <summary>
        /// A new instance starts with a sampling rate of 4 and an empty echo string rather than
        /// null.
        /// </summary>
        public CurveDataP2()
        {
            Abtastrate = 4;
            SerializedEchos = "";
        }

        public int PacketCount { get; set; }
        public int FalseEchoPacketCount { get; set; }
        public EchoCurve.EchoCurvesSelection RequestedType { get; set; }
        public float Schrittweite { get; set; }
        public float Abtastrate { get; set; }
        public float BereichseingrenzungStart { get; set; }
        public float BereichseingrenzungEnd { get; set; }
        public float BereichseingrenzungStartMin { get; set; }
        public float BereichseingrenzungStartMax { get; set; }
        public float BereichseingrenzungEndMin { get; set; }
        public float BereichseingrenzungEndMax { get; set; }
        public EchoCurveLoaderP2.EchoCurvesId IdCurve { get; set; }
        public string BereitstellenParameterName { get; set; }
        public EchoCurve Curve { get; set; }
        public short[] RawData { get; set; }
        public short[] RawDataWide { get; set; }
        public string SerializedEchos { get; set; }

        /// <summary>
        /// Builds the false echo curve record: four fixed header fields, the current time as an OLE
        /// automation date, step width, range start and end, RawData as hex, RawDataWide as hex,
        /// and finally the passed end value, all separated by semicolons.
        /// </summary>
        internal string SerializeFalseEchoCurve(double endStoerechospeicher)
        {
            // Without raw samples there is nothing to store, so an empty string is returned
            // instead of a record.
            if (RawData == null || RawData.Length == 0)
                return "";
            var sb = new StringBuilder();
            sb.Append("1;");// Format-Nummer
            sb.Append("2;");// Anzahl der Softwareblöcke
            sb.Append("1;"); //  Lauf-Nummer
            sb.Append("0;"); //noch nicht validiert
            sb.Append(OsSpecificMethods.ToOADate(DateTime.Now));
            sb.Append(";");
            sb.Append(Schrittweite);
            sb.Append(";");
            sb.Append(BereichseingrenzungStart);
            sb.Append(";");
            sb.Append(BereichseingrenzungEnd);
            sb.Append(";");
            sb.Append(ShortArray.ShortToHex(RawData));
            sb.Append(";");
            // RawDataWide is optional; when it is null its field stays empty, but the following
            // separator is still written, which keeps the end value in the same position.
            if (RawDataWide != null)
            {
                sb.Append(ShortArray.ShortToHex(RawDataWide));
            }
            sb.Append(";");
            sb.Append(endStoerechospeicher);
            return sb.ToString();
        }
    }
    /// <summary>
    /// Erweiterung der Klasse EchoDiagramP2 für den mit den Geräteeigenen Echokurven geladenen Störechospeicher 
    /// </summary>
    internal class EchoDiagramP2WithFalseEchoStorageData : EchoDiagramP2
    {
        /// <summary>
        /// gibt den Abtastrate für die Verwendung des Störsignalprofils an
        /// </summary>
        public string FalseSignalSuppression { get; set; }
        public string FalseSignal { get; set; }
    }
}
