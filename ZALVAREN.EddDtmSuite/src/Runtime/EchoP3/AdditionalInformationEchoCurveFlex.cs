/*
 * Parses the additional-information block of a Flex echo response into public fields. The block
 * holds a version byte and a header-length byte, then fixed-size values for the total level and
 * the interface, read in sequence; version 2 and later add one more float. The constructor only
 * forwards the curve type to EchoDataItem. ResponseDataReaderFlex calls Read after it has consumed
 * the two-byte type tag. On success Read leaves idx at the end of the header given by the length
 * byte, not at the last byte it read.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class AdditionalInformationEchoCurveFlex : EchoDataItem
	{
		public float AbgleichMinGesamtfuellstand;
		public float AbgleichMaxGesamtfuellstand;

		public byte EchoStatusGesamtfuellstand;
		public ushort EchoIDGesamtfuellstand;
		public float MesswertGesamtfuellstand;
		public byte MesswertstatusGesamtfuellstand;
		public float FokussierbereichAnfang;
		public float FokussierbereichEnde;

		/// <summary>
		/// Only valid if TrennschichtAktiv == true
		/// </summary>
		public float AbgleichMinTrennschicht;
		/// <summary>
		/// Only valid if TrennschichtAktiv == true
		/// </summary>
		public float AbgleichMaxTrennschicht;
		/// <summary>
		/// Only valid if TrennschichtAktiv == true
		/// </summary>
		public byte EchoStatusTrennschicht;
		/// <summary>
		/// Only valid if TrennschichtAktiv == true
		/// </summary>
		public ushort EchoIDTrennschicht;
		/// <summary>
		/// Only valid if TrennschichtAktiv == true
		/// </summary>
		public float MesswertTrennschicht;
		/// <summary>
		/// Only valid if TrennschichtAktiv == true
		/// </summary>
		public byte MesswertstatusTrennschicht;
		/// <summary>
		/// Only valid if TrennschichtAktiv == true
		/// </summary>
		public float FokussierbereichTrennschichtAnfang;
		/// <summary>
		/// Only valid if TrennschichtAktiv == true
		/// </summary>
		public float FokussierbereichTrennschichtEnde;

		public float SicherheitAmSondenende;
		public float SondenLaenge;
		/// <summary>
		/// Read sets this from a single byte, and any nonzero value is true. Read fills the
		/// interface fields above whatever this flag is.
		/// </summary>
		public bool TrennschichtAktiv;
		public float EndeWirksameStoersignalausblendung;

		public AdditionalInformationEchoCurveFlex(EchoDataItem.CurveTypes curveType)
			: base(curveType)
		{
		}
		public override bool Read(byte[] data, ref int idx)
		{
			// Requires the version byte, the length byte and at least one byte after them;
			// otherwise Read returns false before reading anything.
			if (idx + 2 >= data.Length)
			{
				return false;
			}
			Version = data[idx++];
			int headerLength, startIdx;
			headerLength = data[idx++];
			// The block ends headerLength bytes after the length byte, and idx is set to this at
			// the end, so any trailing bytes this parser does not know are skipped. Example: with
			// idx 10 after the type tag, the version is at 10, the length byte at 11 holds 60, idx
			// is 12 here and startIdx is 72.
			startIdx = idx + headerLength;

			// The fixed fields read below take 57 bytes, idx through idx+56, so this fails unless
			// all of them lie inside data.
			if (idx + 56 >= data.Length)
			{
				return false;
			}

			AbgleichMinGesamtfuellstand = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			AbgleichMaxGesamtfuellstand = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			EchoStatusGesamtfuellstand = data[idx];
			idx += 1;
			EchoIDGesamtfuellstand = ByteArray.BytesToUInt16VVO3(data, idx);
			idx += 2;
			MesswertGesamtfuellstand = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			MesswertstatusGesamtfuellstand = data[idx];
			idx += 1;
			FokussierbereichAnfang = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			FokussierbereichEnde = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			AbgleichMinTrennschicht = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			AbgleichMaxTrennschicht = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			EchoStatusTrennschicht = data[idx];
			idx += 1;
			EchoIDTrennschicht = ByteArray.BytesToUInt16VVO3(data, idx);
			idx += 2;
			MesswertTrennschicht = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			MesswertstatusTrennschicht = data[idx];
			idx += 1;
			FokussierbereichTrennschichtAnfang = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			FokussierbereichTrennschichtEnde = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			SicherheitAmSondenende = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			SondenLaenge = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			TrennschichtAktiv = (data[idx] != 0);
			idx += 1;
			// Version 2 appends one float after the flag byte, with its own bounds check before
			// the read.
			if (Version >= 2)
			{
				if (idx + 4 >= data.Length)
				{
					return false;
				}

				EndeWirksameStoersignalausblendung = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;
			}

			// Moves to the header end given by the length byte, however many bytes were consumed
			// above.
			idx = startIdx;

			return true;
		}
	}
}
