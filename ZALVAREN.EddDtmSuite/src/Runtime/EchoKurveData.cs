/*
 * Holds one echo curve with its sampling and range metadata, and converts it to and from a
 * semicolon-separated text record. Serialize writes eleven fields in a fixed order: version, type,
 * status, error status, date, sample rate, range start, range end, the two sample arrays as hex,
 * and EndStoerechospeicher. The string constructors read those fields back by the same positions.
 * The combined sample rate is not part of the record; the string constructors rebuild it from the
 * recording grid argument or from the range and the sample count. The constructors without a
 * string start an empty curve stamped with the current time.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class EchoKurveData
	{
		#region Enums

		/// <summary>
		/// Status der Echokurven
		/// - Empty  = Leere Kurve
		/// - Valid  = Gueltige Kurve
		/// - Error  = Kurve fehlerhaft bzw. unbrauchbar
		/// </summary>
		public enum CurveStates
		{
			/// <summary>
			/// Serialize writes these numbers and the string constructors cast them back, so
			/// renumbering would change the meaning of stored records.
			/// </summary>
			empty=0,
			valid=1,
			error=2
		}

		/// <summary>
		/// Enum-Typen der Echokurven
		/// - Rohwerte     = Unbehandelte Echokurven
		/// - Echokurve    = Standard Echofolge-Kurven
		/// - Stoerecho    = Storechoblaetter der Sendefolgekurve. Werte gelten ausschliesslich für Echofolge-Kurve
		/// - Logechokurve = Logarithmische Darstellungskurve (AT)
		/// </summary>
		public enum CurveTypes
		{
			/// <summary>
			/// These numbers are the serialized curve type; the string constructors cast a parsed
			/// number outside 0 to 3 to this enum without any check.
			/// </summary>
			rohwerte=0,
			echokurve=1,
			stoerecho=2,
			logechokurve=3
		}

		#endregion

		private string version;
		private CurveTypes curveType;
		/// <summary>
		/// Creation time as returned by OsSpecificMethods.ToOADate; the constructors use 1 when
		/// that call throws.
		/// </summary>
		private double date;
		private CurveStates status;
		private int errorStatus;		// The error status from the device
		/// <summary>
		/// This field is not in the serialized record. Only the string constructors compute it; the
		/// other constructors leave it at 0.
		/// </summary>
		private double abtastrateGesamt;
		private double bereichseingrenzungStart;
		private double bereichseingrenzungEnd;
		private double abtastrate;
		/// <summary>
		/// Both arrays are written as hex by ShortArray.ShortToHex and read back by
		/// ShortArray.HexToShort; the length of curveData enters the derived combined sample rate.
		/// </summary>
		private short[] curveData;
		private short[] curveDataWide;
		private double endStoerechospeicher;

		#region Constructors

		/// <summary>
		/// Starts an empty curve of type echokurve with zero-length arrays, so CurveData is not
		/// null until a caller replaces it.
		/// </summary>
		public EchoKurveData()
		{
			this.curveType = CurveTypes.echokurve;
			this.status = CurveStates.empty;
			this.version = "1";
			try
			{
				// If the timestamp conversion throws, the curve still gets a date of 1 instead of
				// failing construction.
				this.date = OsSpecificMethods.ToOADate(System.DateTime.Now);
			}
			catch
			{
				this.date = 1;
			}

			this.errorStatus = 0;
			this.abtastrateGesamt=0.0;
			this.bereichseingrenzungStart=0.0;
			this.bereichseingrenzungEnd=0.0;
			this.abtastrate=0.0;
			this.curveData = new short[0];
			this.curveDataWide = new short[0];
			this.endStoerechospeicher = 0.0;
		}

		/// <summary>
		/// Uses the same defaults as the parameterless constructor, except that the caller picks
		/// the curve type.
		/// </summary>
		public EchoKurveData(CurveTypes curveType)
		{
			this.status = CurveStates.empty;
			this.version = "1";
			try
			{
				this.date = OsSpecificMethods.ToOADate(System.DateTime.Now);
			}
			catch
			{
				this.date = 1;
			}

			this.errorStatus = 0;
			this.abtastrateGesamt = 0.0;
			this.bereichseingrenzungStart = 0.0;
			this.bereichseingrenzungEnd = 0.0;
			this.abtastrate = 0.0;
			this.curveData = new short[0];
			this.curveDataWide = new short[0];
			this.endStoerechospeicher = 0.0;

			this.curveType = curveType;
		}


		/// <summary>
		/// Erstellt eine gueltige EchoKurve anhand der serialisierten Daten
		/// </summary>
		/// <param name="data"></param>
		/// <param name="aufzeichnungsraster"></param>
		public EchoKurveData(string data, int aufzeichnungsraster)
		{
			// The field positions must match Serialize; more than ten parts means at least the
			// eleven fields it writes are present.
			string[] splitData = data.Split(';');  // nach Semikolon splitten
			if (splitData.Length > 10)
			{
				this.version = splitData[0];
				this.curveType = (CurveTypes)splitData[1].IntParse();
				this.status = (CurveStates)splitData[2].IntParse();
				this.errorStatus = splitData[3].IntParse();
				this.date = splitData[4].DoubleParse();
				this.abtastrate = splitData[5].DoubleParse();
				this.bereichseingrenzungStart = splitData[6].DoubleParse();
				this.bereichseingrenzungEnd = splitData[7].DoubleParse();
				this.curveData = ShortArray.HexToShort(splitData[8]);
				this.curveDataWide = ShortArray.HexToShort(splitData[9]);
				this.endStoerechospeicher = splitData[10].DoubleParse();
				// A positive recording grid gives the combined rate directly; for example,
				// abtastrate 0.05 and grid 4 yield 0.2.
				if (aufzeichnungsraster > 0)
				{
					abtastrateGesamt = abtastrate * aufzeichnungsraster;
				}
				else
				{
					// Otherwise the grid is estimated as the range per sample step divided by the
					// sample rate, rounded half up by adding 0.5 before the int cast. Example:
					// start 0, end 10, 101 samples and abtastrate 0.05 give 10 / 100 / 0.05 = 2.0,
					// then 2.5, then int 2, so the combined rate is 0.1.
					abtastrateGesamt = abtastrate * (int)(((bereichseingrenzungEnd - bereichseingrenzungStart) / (curveData.Length - 1) / abtastrate) + 0.5);
				}
			}
			else
			{
				// With too few fields only status is assigned. Version and both arrays stay null,
				// the numbers stay 0 and the type stays rohwerte, since nothing else is set on
				// this path.
				this.status = CurveStates.empty;
			}


		}

		/// <summary>
		/// Erstellt eine gueltige EchoKurve anhand der serialisierten Daten
		/// Der Type der Kurve wird dabei mit dem im uebergebenen Type fest eingestellt
		/// </summary>
		/// <param name="data"></param>
		/// <param name="aufzeichnungsraster"></param>
		public EchoKurveData(string data, int aufzeichnungsraster, CurveTypes Type)
		{
			// Parses exactly like the two-argument string constructor; only the handling of the
			// curve type differs.
			string[] splitData = data.Split(';');  // nach Semikolon splitten
			if (splitData.Length > 10)
			{
				this.version = splitData[0];
				// The parsed type is replaced whenever it differs from Type, so a parsed record
				// always carries Type. With too few fields the type stays rohwerte instead.
				this.curveType = (CurveTypes)splitData[1].IntParse();
				// ggf. Curve type korrigieren
				if (Type != this.curveType) this.curveType = Type;
				this.status = (CurveStates)splitData[2].IntParse();
				this.errorStatus = splitData[3].IntParse();
				this.date = splitData[4].DoubleParse();
				this.abtastrate = splitData[5].DoubleParse();
				this.bereichseingrenzungStart = splitData[6].DoubleParse();
				this.bereichseingrenzungEnd = splitData[7].DoubleParse();
				this.curveData = ShortArray.HexToShort(splitData[8]);
				this.curveDataWide = ShortArray.HexToShort(splitData[9]);
				this.endStoerechospeicher = splitData[10].DoubleParse();
				if (aufzeichnungsraster > 0)
				{
					abtastrateGesamt = abtastrate * aufzeichnungsraster;
				}
				else
				{
					// Same half-up rounding of the estimated grid as in the two-argument string
					// constructor.
					abtastrateGesamt = abtastrate * (int)(((bereichseingrenzungEnd - bereichseingrenzungStart) / (curveData.Length - 1) / abtastrate) + 0.5);
				}
			}
			else
			{
				this.status = CurveStates.empty;
			}


		}
		#endregion


		#region Properties
		public string Version
		{
		  get
		  {
			return this.version;
		  }
		  set
		  {
				this.version = value;
		  }
		}

		public CurveTypes CurveType
		{
		  get
		  {
			  return this.curveType;
		  }
		  set
		  {
			  this.curveType = value;
		  }
		}

		public double Date
		{
			get
			{
				return this.date;
			}
			set
			{
				this.date = value;
			}
		}

		public CurveStates Status
		{
			get
			{
				return this.status;
			}
			set
			{
				this.status = value;
			}
		}

		public int ErrorStatus
		{
			get
			{
				return this.errorStatus;
			}
			set
			{
				this.errorStatus = value;
			}
		}

		/// <summary>
		/// Abtastrate
		/// </summary>
		public double AbtastrateGesamt
		{
			get
			{
				return this.abtastrateGesamt;
			}
			set
			{
				this.abtastrateGesamt = value;
			}
		}

		public double BereichseingrenzungStart
		{
			get
			{
				return this.bereichseingrenzungStart;
			}
			set
			{
				this.bereichseingrenzungStart = value;
			}
		}

		public double BereichseingrenzungEnd
		{
			get
			{
				return this.bereichseingrenzungEnd;
			}
			set
			{
				this.bereichseingrenzungEnd = value;
			}
		}

		public double Abtastrate
		{
			get
			{
				return this.abtastrate;
			}
			set
			{
				this.abtastrate = value;
			}
		}

		public short[] CurveData
		{
			get
			{
				return this.curveData;
			}
			set
			{
				this.curveData = value;
			}
		}

		public short[] CurveDataWide
		{
			get
			{
				return this.curveDataWide;
			}
			set
			{
				this.curveDataWide = value;
			}
		}

		/// <summary>
		/// Der Messabstand (in m) zum Ende des Störechospeichers
		/// </summary>
		public double EndStoerechospeicher
		{
			get
			{
				return this.endStoerechospeicher;
			}
			set
			{
				this.endStoerechospeicher = value;
			}
		}

		#endregion

		#region Functions

		/// <summary>
		/// Fasst die gespeicherten Daten der EchoKurve in einem String zusammen
		/// </summary>
		/// <returns>serialisierten String</returns>
		public string Serialize()
		{
			// Each field is followed by a semicolon except the last, so splitting the result on
			// ';' gives the eleven parts that the string constructors expect.
			string serializedData="";
			try
			{
				serializedData += version + ";";
				serializedData += ((int)curveType).ToString() + ";";
				serializedData += ((int)status).ToString() + ";";
				serializedData += errorStatus.ToString() + ";";
				serializedData += date.ToString() + ";";
				serializedData += abtastrate.ToString() + ";";
				serializedData += bereichseingrenzungStart.ToString() + ";";
				serializedData += bereichseingrenzungEnd.ToString() + ";";
				serializedData += ShortArray.ShortToHex(curveData) + ";";		// in Hex umwandeln !! 
				serializedData += ShortArray.ShortToHex(curveDataWide) + ";";
				serializedData += this.endStoerechospeicher.ToString();
			}
			catch
			{
				// Any exception while building discards the partial text; an empty string given
				// back to a string constructor splits into one part and yields an empty curve.
				serializedData = "";
			}

			return serializedData;

		}

		#endregion
	}
}
