/*
 * Reads the overfill-detection block of an FMCW response into the inherited
 * OverfillingDetectionData fields: change counter, limit, flag and scaling values. It then takes a
 * compressed curve and expands it with CurveDataFmcw.UncompressFlex into one 16-bit value per two
 * uncompressed bytes. After the version and length bytes the fixed fields take 25 bytes. idx ends
 * just past the compressed payload.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class OverfillingDetectionDataFmcw : OverfillingDetectionData
	{
		public OverfillingDetectionDataFmcw(EchoDataItem.CurveTypes curveType)
			: base(curveType)
		{
		}
		public override bool Read(byte[] data, ref int idx)
		{
			// The 27 fixed bytes, idx through idx+26, must all lie inside data.
			if (idx + 26 >= data.Length)
			{
				return false;
			}

			Version = data[idx++];
			HeaderLength = data[idx++];

			// Counted from the length byte itself. Example: the length byte at 11 holds 27, so the
			// payload starts at 38.
			int startIdx = idx + HeaderLength - 1;

			ChangeCounter = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
			idx += 2;

			OverfillLimit = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;

			// Any nonzero byte means overfilled.
			Overfilled = data[idx++] != 0;

			XScale = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;

			XOffset = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;

			YScale = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;

			LastActualizedPoint = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
			idx += 2;

			CompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
			idx += 2;

			UncompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
			idx += 2;

			// Fewer than two bytes cannot hold the uncompressed first sample that the decoder
			// reads at offset 0.
			if (CompressedBytesCount < 2)
			{
				return false;
			}

			CompressedBytes = new byte[CompressedBytesCount];
			for (int i = 0; i < CompressedBytesCount; i++)
			{
				if ((i + startIdx) >= data.Length)
				{
					return false;
				}

				CompressedBytes[i] = data[i + startIdx];
			}

			short[] uncomp = CurveDataFmcw.UncompressFlex(CompressedBytes, UncompressedBytesCount);

			// Two bytes per value: 400 uncompressed bytes give 200 entries, and undecoded
			// positions stay 0.
			int numChannels = UncompressedBytesCount / 2;
			Uncompressed = new Int16[numChannels];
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

			idx = startIdx + CompressedBytesCount;

			return true;
		}
	}
}
