/*
 * Reads the threshold block of a Flex response as points of a positive and a negative threshold
 * curve, each point an X/Y float pair. The point count is headerLength / 16, because each point
 * takes 8 bytes in each curve; a header length of 48 gives three points per curve. Only versions 1
 * and 2 fill the arrays. Other versions leave zero-filled arrays and still return true. idx ends
 * at the header end from the length byte.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class DetectionCurveFlex : EchoDataItem
	{
		public float[] SchwellwertX_positiv;
		public float[] SchwellwertY_positiv;
		public float[] SchwellwertY_negativ;
		public float[] SchwellwertX_negativ;

		public DetectionCurveFlex(EchoDataItem.CurveTypes curveType)
			: base(curveType)
		{
			SchwellwertX_positiv = null;
			SchwellwertY_positiv = null;
			SchwellwertX_negativ = null;
			SchwellwertY_negativ = null;
		}
		public override bool Read(byte[] data, ref int idx)
		{
			// Requires 65 bytes from idx, whatever the point count.
			if (idx + 64 >= data.Length)
			{
				return false;
			}

			Version = data[idx++];
			int headerLength, startIdx;
			headerLength = data[idx++];
			byte numSwPos = (byte)(headerLength / 16);
			startIdx = idx + headerLength;

			SchwellwertX_positiv = new float[numSwPos];
			SchwellwertX_negativ = new float[numSwPos];
			SchwellwertY_positiv = new float[numSwPos];
			SchwellwertY_negativ = new float[numSwPos];

			if (Version == 1 || Version == 2)
			{
				try
				{
					for (int i = 0; i < numSwPos; i++)
					{
						SchwellwertX_positiv[i] = ByteArray.BytesToFloatVVO3(data, idx);
						idx += 4;
						SchwellwertY_positiv[i] = ByteArray.BytesToFloatVVO3(data, idx);
						idx += 4;
					}

					for (int i = 0; i < numSwPos; i++)
					{
						SchwellwertX_negativ[i] = ByteArray.BytesToFloatVVO3(data, idx);
						idx += 4;
						SchwellwertY_negativ[i] = ByteArray.BytesToFloatVVO3(data, idx);
						idx += 4;
					}
				}
				catch (System.Exception)
				{ return false; }
			}

			// Skips to the header end given by the length byte, which also skips any bytes in it
			// left over from the division by 16.
			idx = startIdx;

			return true;
		}
	}
}
