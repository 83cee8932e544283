/*
 * Reads one compressed curve block of a Flex response and expands it into 16-bit samples. Read
 * parses the header (version, length, four scale floats, three ushort counters) and copies
 * CompressedBytesCount bytes starting at a position derived from the header length. It passes
 * those bytes to UncompressFlex, a bit-level delta decoder. The decoded values go into
 * Uncompressed, with one entry per two uncompressed bytes. The scale and offset floats are only
 * stored for callers to map samples to units. On success idx points just past the compressed
 * bytes, where ResponseDataReaderFlex expects the next type tag.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class CurveDataFlex : EchoDataItem
	{
		public byte HeaderLength;

		public float XScale;
		public float XOffset;
		public float YScale;
		public float YOffset;

		ushort CompressedBytesCount;
		ushort UncompressedBytesCount;

		public ushort ChangeCounter;

		byte[] CompressedBytes;
		public short[] Uncompressed;

		public CurveDataFlex(EchoDataItem.CurveTypes curveType)
			: base(curveType)
		{
		}
		/// <summary>
		/// Block layout: version, header length, four scale floats, compressed count, uncompressed
		/// count and change counter (24 bytes from idx), then the compressed samples.
		/// </summary>
		public override bool Read(byte[] data, ref int idx)
		{
			if (idx + 24 > data.Length)
			{
				return false;
			}

			Version = data[idx++];
			HeaderLength = data[idx++];

			// HeaderLength counts from the length byte itself. Example: the version is at 10 and
			// the length byte at 11 holds 23, so idx is 12 here and the payload starts at 11 + 23
			// = 34.
			int startIdx = idx + HeaderLength - 1;

			XScale = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;

			XOffset = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;

			YScale = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;

			YOffset = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;

			CompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
			idx += 2;

			UncompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
			idx += 2;

			ChangeCounter = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
			idx += 2;

			// Fewer than two bytes cannot hold the uncompressed first sample that UncompressFlex
			// reads at offset 0.
			if (CompressedBytesCount < 2)
			{
				return false;
			}

			CompressedBytes = new byte[CompressedBytesCount];
			for (int i = 0; i < CompressedBytesCount; i++)
			{
				// Returns false as soon as the payload would run past the buffer.
				if (i + startIdx >= data.Length)
				{
					return false;
				}

				CompressedBytes[i] = data[i + startIdx];
			}

			short[] uncomp = UncompressFlex(CompressedBytes, UncompressedBytesCount);

			// Two bytes per sample, so UncompressedBytesCount 600 gives 300 entries. The first 300
			// decoded values are copied, and any position with no decoded value stays 0.
			int numChannels = UncompressedBytesCount / 2;
			Uncompressed = new short[numChannels];
			for (int i = 0; i < numChannels; i++)
			{
				if (i < uncomp.Length)
				{
					Uncompressed[i] = uncomp[i];
				}
				else
				{
					Uncompressed[i] = 0;
				}
			}

			// Continues after the payload, measured from startIdx and not from the header fields
			// just read.
			idx = startIdx + CompressedBytesCount;

			return true;
		}

		/// <summary>
		/// Decoder states, visited in order for each coded value: first prefix bit, second prefix
		/// bit, sign bit, then magnitude bits as either a positive or a negative difference.
		/// </summary>
		private enum DecompressState
		{
			fstPfx, scndPfx, sign, pdiff, ndiff
		}

		/*****************************************************************
		 * UncompressFlex
		 *****************************************************************
		 * 
		 * einlesen der komprimierten Kennlinie
		 * first value without compression
		 * extract prefix
		 * extract sign and amplitude
		 * compensate negative amplitudes with last value
		 *****************************************************************/
		internal static short[] UncompressFlex(byte[] cCurve, ushort uncompressedCount)
		{
			// The first two bytes hold the starting sample, taken whole with the last argument
			// true, unlike the header counters. Bit decoding below therefore begins at bit 16.
			int last_val = (int)ByteArray.BytesToLongVVO3(cCurve, 0, 2, true);
			int offset = 0;
			int max_offset = 0;
			ArrayList unc = new ArrayList();
			unc.Add(last_val);

			// Expands every byte into eight flags, most significant bit first, so the codes can
			// cross byte boundaries.
			bool[] bits = new bool[cCurve.Length * 8];
			byte[] bit = { 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01 };
			bool stellung = false;

			for (int j = 0; j < cCurve.Length; j++)
			{
				byte a = cCurve[j];
				for (int k = 0; k < 8; k++)
				{
					stellung = (a & bit[k]) != 0;
					bits[(j * 8) + k] = stellung;
				}
			}

			// Each code is 2 prefix bits, 1 sign bit, then differenz_laenge+1 magnitude bits. Only
			// a completed code adds a value, so leftover padding bits at the end are dropped.
			DecompressState state = DecompressState.fstPfx;
			int differenz_laenge = 0;
			byte prefix = 0;
			for (int i = 16; i < bits.Length; i++)
			{
				//Dekodieren
				switch (state)
				{
					case DecompressState.fstPfx: //extract prefix
						{
							offset = 0;
							prefix = 0;
							if (bits[i])
							{
								prefix = 2;
							}
							state = DecompressState.scndPfx;
							break;
						}
					case DecompressState.scndPfx: //ws_scnd_pfx
						{
							if (bits[i])
							{
								prefix += 1;
							}

							// Prefix 11 gives 15 bits plus 148 (148 and up), 10 gives 7 bits plus
							// 20 (20..147), 01 gives 4 bits plus 4 (4..19), and 00 gives 2 bits
							// (0..3). Together the four ranges cover every size without gaps.
							if (prefix == 3) //mode 111
							{
								differenz_laenge = 14;
								max_offset = 148;
							}
							else if (prefix == 2) //mode 10
							{
								differenz_laenge = 6;
								max_offset = 20;
							}
							else if (prefix == 1) //mode 01
							{
								differenz_laenge = 3;
								max_offset = 4;
							}
							else if (prefix == 0) //mode 00
							{
								differenz_laenge = 1;
								max_offset = 0;
							}

							state = DecompressState.sign;
							break;
						}
					case DecompressState.sign:
						{
							if (bits[i])
							{
								state = DecompressState.ndiff;
							}
							else
							{
								state = DecompressState.pdiff;
							}
							break;
						}
					case DecompressState.pdiff:
						{
							if (bits[i])
							{
								offset += 1 << differenz_laenge;
							}
							differenz_laenge -= 1;
							if (differenz_laenge < 0)
							{
								state = DecompressState.fstPfx;
								// Example: start value 1000, bits 0 1 | 0 | 1 0 0 1. That is
								// prefix 01, positive sign, magnitude 9, so the value becomes 1000
								// + 9 + 4 = 1013.
								last_val += offset + max_offset;
								unc.Add(last_val);
							}
							break;
						}
					case DecompressState.ndiff:
						{
							// Negative magnitudes are stored inverted: a 0 bit adds its weight.
							if (!bits[i])
							{
								offset += 1 << differenz_laenge;
							}

							differenz_laenge -= 1;
							if (differenz_laenge < 0)
							{
								state = DecompressState.fstPfx;
								// Subtracting offset+1 means the smallest negative step is -1.
								// Example: prefix 00, sign 1, bits 1 0 give offset 1, so the value
								// drops by 1 + 1 + 0 = 2.
								last_val -= (offset + 1 + max_offset);
								unc.Add(last_val);
							}
							break;
						}
				}
			}

			// The array length is the byte count passed in, and slots beyond the decoded values
			// stay 0. Values outside the short range are clamped, so 40000 becomes 32767.
			short[] result = new short[uncompressedCount];
			for (int i = 0; i < result.Length && i < unc.Count; i++)
			{
				int val = (int)unc[i];
				if (val > 32767)
				{
					result[i] = 32767;
				}
				else if (val < -32768)
				{
					result[i] = -32768;
				}
				else
				{
					result[i] = (short)val;
				}
			}


			return result;
		}
	}
}
