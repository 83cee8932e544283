/*
 * Defines per-echo records, and containers that carry lists of them as semicolon-separated text.
 * Each element class writes its fields in a fixed order, each with a trailing semicolon. Its
 * static DeSerialize reads the same number of parts from a shared split array, starting at a ref
 * index that it then advances. EchodatenType and EchosDataP3 write a short header followed by the
 * concatenated element strings. Their DeSerialize splits the whole text once and walks the index
 * through it. AbgleichInformationen is a separate three-field record handled the same way.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// One echo entry inside EchodatenType. Ort is kept in memory only; the text methods neither
	/// write nor read it.
	/// </summary>
	public class EchoDataElement
	{
		private int idNr;
		private double ort;
		private int ortKorr;
		private int anfang;
		private int laenge;
		private int ampNorm;
		private int ampStc;
		private int nutz;
		private int relAmplitude;
		private int schwellwert;
		private int stoer;

		public EchoDataElement()
		{
			this.idNr = 0;
			this.ort = 0.0;
			this.ortKorr = 0;
			this.anfang = 0;
			this.laenge = 0;
			this.ampNorm = 0;
			this.ampStc = 0;
			this.nutz = 0;
			this.relAmplitude = 0;
			this.schwellwert = 0;
			this.stoer = 0;
		}

		/// <summary>
		/// Writes ten integers, each followed by ';', in an order that differs from the field
		/// declarations, and DeSerialize must read them in that same order. The custom format 0
		/// prints each integer without group separators.
		/// </summary>
		public string Serialize()
		{
			return "" + String.Format("{0:0}", this.IdNr) + ";"
						+ String.Format("{0:0}", this.OrtKorr) + ";"
						+ String.Format("{0:0}", this.AmpNorm) + ";"
						+ String.Format("{0:0}", this.AmpStc) + ";"
						+ String.Format("{0:0}", this.Anfang) + ";"
						+ String.Format("{0:0}", this.Laenge) + ";"
						+ String.Format("{0:0}", this.Nutz) + ";"
						+ String.Format("{0:0}", this.Stoer) + ";"
						+ String.Format("{0:0}", this.RelAmplitude) + ";"
						+ String.Format("{0:0}", this.Schwellwert) + ";";
		}

		/// <summary>
		/// Reads ten consecutive parts starting at index. If fewer than ten remain, it returns null
		/// and leaves index unchanged. Otherwise index moves past the ten parts, for example from 6
		/// to 16, so the caller can read the next element.
		/// </summary>
		public static EchoDataElement DeSerialize(string[] s, ref int index)
		{
			var result = new EchoDataElement();

			if (s.Length < 10 + index) return null;
			result.IdNr = s[index].IntParse();
			result.OrtKorr = s[1+ index].IntParse();
			result.AmpNorm = s[2 + index].IntParse();
			result.AmpStc = s[3 + index].IntParse();
			result.Anfang = s[4 + index].IntParse();
			result.Laenge = s[5 + index].IntParse();
			result.Nutz = s[6 + index].IntParse();
			result.Stoer = s[7 + index].IntParse();
			result.RelAmplitude = s[8 + index].IntParse();
			result.Schwellwert = s[9 + index].IntParse();
			index = index + 10;
			return result;
		}

		public int IdNr
		{
			get
			{
				return this.idNr;
			}
			set
			{
				this.idNr = value;
			}
		}

		public double Ort
		{
			get
			{
				return this.ort;
			}
			set
			{
				this.ort = value;
			}
		}

		public int OrtKorr
		{
			get
			{
				return this.ortKorr;
			}
			set
			{
				this.ortKorr = value;
			}
		}

		public int Anfang
		{
			get
			{
				return this.anfang;
			}
			set
			{
				this.anfang = value;
			}
		}

		public int Laenge
		{
			get
			{
				return this.laenge;
			}
			set
			{
				this.laenge = value;
			}
		}

		public int AmpNorm
		{
			get
			{
				return this.ampNorm;
			}
			set
			{
				this.ampNorm = value;
			}
		}

		public int AmpStc
		{
			get
			{
				return this.ampStc;
			}
			set
			{
				this.ampStc = value;
			}
		}

		public int Nutz
		{
			get
			{
				return this.nutz;
			}
			set
			{
				this.nutz = value;
			}
		}

		public int RelAmplitude
		{
			get
			{
				return this.relAmplitude;
			}
			set
			{
				this.relAmplitude = value;
			}
		}

		public int Schwellwert
		{
			get
			{
				return this.schwellwert;
			}
			set
			{
				this.schwellwert = value;
			}
		}

		public int Stoer
		{
			get
			{
				return this.stoer;
			}
			set
			{
				this.stoer = value;
			}
		}
	}


	/// <summary>
	/// One interference-echo entry inside EchodatenType; as with EchoDataElement, Ort is not part
	/// of the text form.
	/// </summary>
	public class StoerEchoDataElement
	{
		private int idNr;
		private double ort;
		private int amp;
		private int stoer;
		private int anfang;
		private int ende;

		public StoerEchoDataElement()
		{
			this.idNr = 0;
			this.ort = 0.0;
			this.amp = 0;
			this.stoer = 0;
			this.anfang = 0;
			this.ende = 0;
		}

		/// <summary>
		/// Writes five integers in the order IdNr, Anfang, Ende, Stoer, Amp, each followed by ';'.
		/// </summary>
		public string Serialize()
		{
			return "" + String.Format("{0:0}", this.IdNr) + ";"
						+ String.Format("{0:0}", this.Anfang) + ";"
						+ String.Format("{0:0}", this.Ende) + ";"
						+ String.Format("{0:0}", this.Stoer) + ";"
						+ String.Format("{0:0}", this.Amp) + ";";
		}

		/// <summary>
		/// Needs five parts from index on. It returns null without moving index when they are
		/// missing; otherwise it advances index by five.
		/// </summary>
		public static StoerEchoDataElement DeSerialize(string[] s, ref int index)
		{
			var result = new StoerEchoDataElement();

			if (s.Length < 5 + index) return null;
			result.IdNr = s[index].IntParse();
			result.Anfang = s[1 + index].IntParse();
			result.Ende = s[2 + index].IntParse();
			result.Stoer = s[3 + index].IntParse();
			result.Amp = s[4 + index].IntParse();
			index = index + 5;
			return result;
		}

		public int IdNr
		{
			get
			{
				return this.idNr;
			}
			set
			{
				this.idNr = value;
			}
		}

		public double Ort
		{
			get
			{
				return this.ort;
			}
			set
			{
				this.ort = value;
			}
		}

		public int Amp
		{
			get
			{
				return this.amp;
			}
			set
			{
				this.amp = value;
			}
		}

		public int Stoer
		{
			get
			{
				return this.stoer;
			}
			set
			{
				this.stoer = value;
			}
		}

		public int Anfang
		{
			get
			{
				return this.anfang;
			}
			set
			{
				this.anfang = value;
			}
		}

		public int Ende
		{
			get
			{
				return this.ende;
			}
			set
			{
				this.ende = value;
			}
		}
	}


	/// <summary>
	/// Holds a list of echoes or of interference echoes; EdTyp decides which of the two arrays
	/// Serialize writes and DeSerialize fills.
	/// </summary>
	public class EchodatenType
	{
		public enum CurveStates
		{
			empty = 0,
			valid = 1,
			error = 2
		}

		public enum EchodatenTypen
		{
			EtEchos=0,
			EtStoerechos=1
		}

		/// <summary>
		/// The count written in the header. It can exceed the number of entries actually
		/// serialized, because Serialize skips missing or null entries.
		/// </summary>
		private int anzahlEchos;
		private int stc;
		private string version;
		private double date;
		private CurveStates status;
		private EchodatenTypen edTyp;
		private StoerEchoDataElement[] echoDatenSE; // Werte, falls es sich um Störechos handelt
		private EchoDataElement[] echoDatenEK;      // Werte, falls es sich um Echokurven handelt

		public EchodatenType()
		{
			this.version = "1";
			this.edTyp = EchodatenTypen.EtEchos;
			this.anzahlEchos = 0;
			this.stc = 0;
			try
			{
				// Falls back to a date of 1 if the timestamp conversion throws.
				this.date = OsSpecificMethods.ToOADate(System.DateTime.Now);
			}
			catch
			{
				this.date = 1;
			}

			this.status = CurveStates.empty;
			// Both arrays start empty rather than null, so Serialize can check their lengths on a
			// freshly constructed object.
			this.echoDatenSE = new StoerEchoDataElement[0];
			this.echoDatenEK = new EchoDataElement[0];
		}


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

		public int AnzahlEchos
		{
			get
			{
				return this.anzahlEchos;
			}
			set
			{
				this.anzahlEchos = value;
			}
		}

		/// <summary>
		/// Begrenzt der Indizes für die STC-Kurven (Anzahl STC-Werte)
		/// </summary>
		public int Stc
		{
			get
			{
				return this.stc;
			}
			set
			{
				this.stc = value;
			}
		}

		/// <summary>
		/// Art der vorhandenen/benutzten Echodaten
		/// </summary>
		public EchodatenTypen EdTyp
		{
			get
			{
				return this.edTyp;
			}
			set
			{
				this.edTyp = value;
			}
		}

		/// <summary>
		/// A list of Stoerecho values to telegram bundle to get single STC value
		/// </summary>
		public StoerEchoDataElement[] EchoDatenSE
		{
			get
			{
				return this.echoDatenSE;
			}
			set
			{
				this.echoDatenSE = value;
			}
		}


		/// <summary>
		///  list of echo values to telegram bundle to get a STC value
		/// </summary>
		public EchoDataElement[] EchoDatenEK
		{
			get
			{
				return this.echoDatenEK;
			}
			set
			{
				this.echoDatenEK = value;
			}
		}





		/// <summary>
		/// Fasst die gespeicherten Daten der STC in einem String zusammen.
		/// </summary>
		/// <returns>serialisierten String</returns>
		public string Serialize()
		{
			// Any status other than valid forces the count to 0. This changes the object itself
			// and makes the record header-only.
			if (this.status != CurveStates.valid)
			{
				this.anzahlEchos = 0;
			}

			// The header has six fields: version, type, count, STC value, date rounded to five
			// decimals, and status.
			string serializedData = version + ";";
			serializedData += ((int)this.edTyp).ToString() + ";";
			serializedData += this.anzahlEchos.ToString() + ";";
			serializedData += this.stc.ToString() + ";";
			serializedData += String.Format("{0:0.00000}", this.date) + ";";
			serializedData += ((int)this.status).ToString() + ";";
			// Each element string ends in ';', so concatenation keeps one continuous field list.
			// Indices past the array end or holding null are skipped without a placeholder, so the
			// header count and the number of element records can differ.
			for (int i = 0; i < anzahlEchos; i++)
			{
				if (this.edTyp == EchodatenTypen.EtEchos)
				{
					if (i < this.echoDatenEK.Length && this.echoDatenEK[i] != null) serializedData += this.echoDatenEK[i].Serialize();
				}
				if (this.edTyp == EchodatenTypen.EtStoerechos)
				{
					if (i < this.EchoDatenSE.Length && this.echoDatenSE[i] != null) serializedData += this.echoDatenSE[i].Serialize();
				}
			}
			return serializedData;
		}

		/// <summary>
		/// Returns null for fewer than six parts. Otherwise it reads the header, allocates the
		/// array for the given type with the header count, sets the other array to null, and reads
		/// elements from index 6 on.
		/// </summary>
		public static EchodatenType DeSerialize(string data)
		{
			EchodatenType result = new EchodatenType();
			string[] s = data.Split(';');
			if (s.Length < 6)
			{
				return null;
			}
			result.Version = s[0];
			result.EdTyp = (EchodatenTypen)(s[1].IntParse());
			result.AnzahlEchos = s[2].IntParse();
			result.Stc = s[3].IntParse();
			result.Date = s[4].DoubleParse();
			result.Status = (CurveStates)(s[5].IntParse());
			// Only the array matching EdTyp is created; for any other type value both arrays keep
			// the empty arrays from the constructor.
			if (result.EdTyp == EchodatenTypen.EtEchos)
			{
				result.EchoDatenEK = new EchoDataElement[result.AnzahlEchos];
				result.EchoDatenSE = null;
			}
			if (result.EdTyp == EchodatenTypen.EtStoerechos)
			{
				result.EchoDatenEK = null;
				result.EchoDatenSE = new StoerEchoDataElement[result.AnzahlEchos];
			}
			int index = 6;
			// Example: one EtEchos entry gives 6 header parts, 10 element parts and an empty part
			// after the final ';', 17 in all. The check 17 >= 10 + 6 passes and index ends at 16.
			// Once an element DeSerialize returns null, index stops moving, so that slot and all
			// later slots stay null.
			for (int i = 0; i < result.AnzahlEchos; i++)
			{
				if (index < s.Length)
				{
					if (result.EdTyp == EchodatenTypen.EtStoerechos)
					{
						StoerEchoDataElement dataElem = StoerEchoDataElement.DeSerialize(s, ref index);
						result.EchoDatenSE[i] = dataElem;
					}
					else
					{
						EchoDataElement dataElem = EchoDataElement.DeSerialize(s, ref index);
						result.EchoDatenEK[i] = dataElem;
					}
				}

			}
			return result;
		}
	}


	/// <summary>
	/// Holds MinAbgleich and MaxAbgleich with a version, written as three fields that each end in
	/// ';'.
	/// </summary>
	public class AbgleichInformationen
	{
		private string version;
		private double dMinAbgleich;
		private double dMaxAbgleich;

		public AbgleichInformationen()
		{
			this.version = "1";
			this.dMinAbgleich = 0.0;
			this.dMaxAbgleich = 0.0;
		}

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

		public double MinAbgleich
		{
			get
			{
				return this.dMinAbgleich;
			}
			set
			{
				this.dMinAbgleich = value;
			}
		}

		public double MaxAbgleich
		{
			get
			{
				return this.dMaxAbgleich;
			}
			set
			{
				this.dMaxAbgleich = value;
			}
		}

		public string Serialize()
		{
			return version + ";" + dMinAbgleich.ToString() + ";" +
				dMaxAbgleich.ToString() + ";";

		}

		/// <summary>
		/// Because of the trailing ';', Split returns four parts for a complete record; fewer than
		/// three parts yields null.
		/// </summary>
		public static AbgleichInformationen DeSerialize(string data)
		{
			AbgleichInformationen result = new AbgleichInformationen();
			string[] s = data.Split(';');
			if (s.Length < 3)
			{
				return null;
			}
			result.Version = s[0];
			result.dMinAbgleich = s[1].DoubleParse();
			result.dMaxAbgleich = s[2].DoubleParse();
			return result;
		}

	}

	/// <summary>
	/// Container for EchoDataElementP3 entries, with a three-field header of version, count and
	/// status.
	/// </summary>
	public class EchosDataP3
	{
		public enum CurveStates
		{
			empty = 0,
			valid = 1,
			error = 2
		}
		private int anzahlEchos;
		private string version;
		private CurveStates status;
		private EchoDataElementP3[] echoDatenP3;      // Werte, falls es sich um Echokurven handelt

		public EchosDataP3()
		{
			this.version = "1";
			this.anzahlEchos = 0;
			this.status = CurveStates.empty;
			this.echoDatenP3 = new EchoDataElementP3[0];
		}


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

		public int AnzahlEchos
		{
			get
			{
				return this.anzahlEchos;
			}
			set
			{
				this.anzahlEchos = value;
			}
		}

		/// <summary>
		///  list of echo values to telegram bundle to get a STC value
		/// </summary>
		public EchoDataElementP3[] EchoDatenP3
		{
			get
			{
				return this.echoDatenP3;
			}
			set
			{
				this.echoDatenP3 = value;
			}
		}





		/// <summary>
		/// Fasst die gespeicherten Daten der Echos in einem String zusammen.
		/// </summary>
		/// <returns>serialisierten String</returns>
		public string Serialize()
		{
			// As in EchodatenType.Serialize, a status other than valid sets the stored count to 0,
			// which leaves only the header.
			if (this.status != CurveStates.valid)
			{
				this.anzahlEchos = 0;
			}

			string serializedData = version + ";";
			serializedData += this.anzahlEchos.ToString() + ";";
			serializedData += ((int)this.status).ToString() + ";";
			for (int i = 0; i < anzahlEchos; i++)
			{
				if (i < this.echoDatenP3.Length && this.echoDatenP3[i] != null) serializedData += this.echoDatenP3[i].Serialize();
			}
			return serializedData;
		}

		/// <summary>
		/// Unlike the other readers here, the header numbers go through Int32.Parse, which throws
		/// FormatException on text that is not an integer.
		/// </summary>
		public static EchosDataP3 DeSerialize(string data)
		{
			var result = new EchosDataP3();
			string[] s = data.Split(';');
			if (s.Length < 3)
			{
				return null;
			}
			result.Version = s[0];
			result.AnzahlEchos = Int32.Parse(s[1]);
			result.Status = (CurveStates)Int32.Parse(s[2]);
			// The array always has the header count. Elements are read from index 3, nine parts
			// each. Slots stay null once the text runs out or an element returns null.
			result.EchoDatenP3 = new EchoDataElementP3[result.AnzahlEchos];
			int index = 3;
			for (int i = 0; i < result.AnzahlEchos; i++)
			{
				if (index < s.Length)
				{
					EchoDataElementP3 dataElem = EchoDataElementP3.DeSerialize(s, ref index);
					result.EchoDatenP3[i] = dataElem;
				}

			}
			return result;
		}
	}

	/// <summary>
	/// One echo entry with floating-point values; unlike EchoDataElement, its Ort is part of the
	/// text form.
	/// </summary>
	public class EchoDataElementP3
	{

		/// <summary>
		/// Header:
		/// ;;distance;beginning;lenlgth;amplitude;noiseamplitude;penetration;mobilityindex;level;
		/// </summary>
		private int idNr;
		private double ort;
		private double anfang;
		private double laenge;
		private double amplitude;
		private double stoerechow;
		private double messsicherheit;
		private double mobilitaet;
		private double fuellstandsw;

		public EchoDataElementP3()
		{
			this.idNr = 0;
			this.ort = 0;
			this.anfang = 0;
			this.laenge = 0;
			this.amplitude = 0.0;
			this.stoerechow = 0;
			this.messsicherheit = 0.0;
			this.mobilitaet = 0;
			this.fuellstandsw = 0.0;
		}


		/// <summary>
		/// Writes IdNr as an integer and the eight doubles with at most three decimals. Values are
		/// therefore rounded on output, for example 1.23456 becomes 1.235 while 2.5 stays 2.5, and
		/// a round trip need not reproduce the exact doubles.
		/// </summary>
		public string Serialize()
		{
			return "" + String.Format("{0:0}", this.IdNr) + ";"
						+ String.Format("{0:0.###}", this.Ort) + ";"
						+ String.Format("{0:0.###}", this.Anfang) + ";"
						+ String.Format("{0:0.###}", this.Laenge) + ";"
						+ String.Format("{0:0.###}", this.Amplitude) + ";"
						+ String.Format("{0:0.###}", this.Stoerechow) + ";"
						+ String.Format("{0:0.###}", this.Messsicherheit) + ";"
						+ String.Format("{0:0.###}", this.Mobilitaet) + ";"
						+ String.Format("{0:0.###}", this.Fuellstandsw) + ";";
		}

		/// <summary>
		/// Needs nine parts from index on. It returns null without moving index if they are
		/// missing; otherwise it advances index by nine.
		/// </summary>
		public static EchoDataElementP3 DeSerialize(string[] s, ref int index)
		{
			var result = new EchoDataElementP3();

			if (s.Length < 9 + index) return null;
			result.IdNr = s[index].IntParse();
			result.Ort = s[1 + index].DoubleParse();
			result.Anfang = s[2 + index].DoubleParse();
			result.Laenge = s[3 + index].DoubleParse();
			result.Amplitude = s[4 + index].DoubleParse();
			result.Stoerechow = s[5 + index].DoubleParse();
			result.Messsicherheit = s[6 + index].DoubleParse();
			result.Mobilitaet = s[7 + index].DoubleParse();
			result.Fuellstandsw = s[8 + index].DoubleParse();
			index = index + 9;
			return result;
		}

		public int IdNr
		{
			get
			{
				return this.idNr;
			}
			set
			{
				this.idNr = value;
			}
		}

		public double Ort
		{
			get
			{
				return this.ort;
			}
			set
			{
				this.ort = value;
			}
		}

		public double Anfang
		{
			get
			{
				return this.anfang;
			}
			set
			{
				this.anfang = value;
			}
		}

		public double Laenge
		{
			get
			{
				return this.laenge;
			}
			set
			{
				this.laenge = value;
			}
		}

		public double Amplitude
		{
			get
			{
				return this.amplitude;
			}
			set
			{
				this.amplitude = value;
			}
		}

		public double Stoerechow
		{
			get
			{
				return this.stoerechow;
			}
			set
			{
				this.stoerechow = value;
			}
		}

		public double Messsicherheit
		{
			get
			{
				return this.messsicherheit;
			}
			set
			{
				this.messsicherheit = value;
			}
		}

		public double Mobilitaet
		{
			get
			{
				return this.mobilitaet;
			}
			set
			{
				this.mobilitaet = value;
			}
		}

		public double Fuellstandsw
		{
			get
			{
				return this.fuellstandsw;
			}
			set
			{
				this.fuellstandsw = value;
			}
		}
	}
}
