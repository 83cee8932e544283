/*
 * Parses one FMCW-family curve block from a response buffer into scale values, a reference echo
 * position and a decoded 16-bit sample array. Read checks the length, reads the header fields in
 * order, copies the compressed bytes from the position given by HeaderLength, decodes them, and
 * moves idx past the block so the caller can read the next one. The decoder takes the first two
 * bytes as the starting sample and then reads codes made of a 2-bit prefix, a sign bit and a
 * magnitude field, each adding a biased step to the previous value or subtracting one from it.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class CurveDataFmcw : CurveDataPuls
	{
		public CurveDataFmcw(EchoDataItem.CurveTypes curveType)
			: base(curveType)
		{
		}
		/// <summary>
		/// Version 1 has a fixed 24-byte header after the header-length byte, and version 2 adds a
		/// change counter and a max reference position. The samples are still located by
		/// HeaderLength.
		/// </summary>
		public override bool Read(byte[] data, ref int idx)
		{
			// 26 bytes cover the version, header length, four floats, two counts and the reference
			// position (1+1+16+2+2+4); the 6 extra bytes of version 2 are checked separately
			// below.
			if (idx + 26 > data.Length)
			{
				return false;
			}

			Version = data[idx++];
			HeaderLength = data[idx++];

			// Same -1 convention as in the Flex curve: HeaderLength includes the header-length
			// byte.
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

			ReferenceEchoPosition = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;

			// Blocks before version 2 carry no change counter, so it reads as 0 for them.
			if (Version >= 2)
			{
				if (idx + 6 > data.Length)
				{
					return false;
				}

				ChangeCounter = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
				idx += 2;
				ReferenzechoPositionMax = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;
			}
			else
			{
				ChangeCounter = 0;
			}

			// At least two bytes are needed because the decoder reads the first sample from bytes
			// 0 and 1 without checking.
			if (CompressedBytesCount < 2)
			{
				return false;
			}

			CompressedBytes = new byte[CompressedBytesCount];
			// Each byte is bounds-checked, so a count larger than the bytes remaining fails the
			// read instead of throwing.
			for (int i = 0; i < CompressedBytesCount; i++)
			{
				if (i + startIdx >= data.Length)
				{
					return false;
				}

				CompressedBytes[i] = data[i + startIdx];
			}

			// Uses the Flex decoder, so this class's own copy of the decoder is not called here.
			short[] uncomp = CurveDataFlex.UncompressFlex(CompressedBytes, UncompressedBytesCount);

			// An odd byte count drops the last byte: 7 bytes give 3 samples. The decoded array
			// holds UncompressedBytesCount entries, so only the first half is copied.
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

			// The next block begins directly after the compressed bytes.
			idx = startIdx + CompressedBytesCount;

			return true;
		}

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
		internal static new short[] UncompressFlex(byte[] cCurve, ushort uncompressedCount)
		{
			// Every later sample is built as a running sum starting from this raw first value.
			int last_val = (int)ByteArray.BytesToLongVVO3(cCurve, 0, 2, true);
			int offset = 0;
			int max_offset = 0;
			ArrayList unc = new ArrayList();
			unc.Add(last_val);

			// Bits are unpacked MSB first, one bool per bit.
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

			DecompressState state = DecompressState.fstPfx;
			int differenz_laenge = 0;
			byte prefix = 0;
			// Leftover bits that don't complete a code add nothing, because a sample is appended
			// only when a magnitude field ends.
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

							// The field width is differenz_laenge + 1 bits, so prefix 11 reads 15
							// bits, 10 reads 7, 01 reads 4 and 00 reads 2. The biases make the
							// ranges follow on: 00 covers 0 to 3, 01 covers 4 to 19 and 10 covers
							// 20 to 147.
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
								// The magnitude is read MSB first, for example a 4-bit field 0101
								// gives 5.
								offset += 1 << differenz_laenge;
							}
							differenz_laenge -= 1;
							if (differenz_laenge < 0)
							{
								state = DecompressState.fstPfx;
								// For example, prefix 10 with field 0000011 adds 3 + 20 = 23.
								last_val += offset + max_offset;
								unc.Add(last_val);
							}
							break;
						}
					case DecompressState.ndiff:
						{
							// For example, prefix 00 with bits 10 inverts to 01, so offset is 1
							// and the sample drops by 1 + 1 + 0 = 2.
							if (!bits[i])
							{
								offset += 1 << differenz_laenge;
							}

							differenz_laenge -= 1;
							if (differenz_laenge < 0)
							{
								state = DecompressState.fstPfx;
								last_val -= (offset + 1 + max_offset);
								unc.Add(last_val);
							}
							break;
						}
				}
			}

			short[] result = new short[uncompressedCount];
			// Sums are kept in int, so they can leave the short range, for example 32760 + 23 is
			// stored as 32767.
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
