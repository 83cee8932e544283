/*
 * Reads the echo list of a Flex response: a version byte, a two-byte echo count, then one
 * fixed-size record per echo, parsed by the nested EchoFlex. Versions above 2 are refused with an
 * empty list. A version 2 record carries one more float than a version 1 record. Items is empty
 * after construction and after a refused version. When a record fails, Items keeps its full length
 * with null entries from the failed echo on.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class EchoDataFlex : EchoDataItem
	{
		public int EchoCount;

		public EchoFlex[] Items;

		public EchoDataFlex(EchoDataItem.CurveTypes curveType)
			: base(curveType)
		{
			Items = new EchoFlex[0];
		}
		public override bool Read(byte[] data, ref int idx)
		{
			Version = data[idx++];
			if (Version > 2)
			{
				EchoCount = 0;
				Items = new EchoFlex[0];
				return false;
			}

			EchoCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
			idx += 2;

			Items = new EchoFlex[EchoCount];
			for (int i = 0; i < Items.Length; i++)
			{
				EchoFlex ec = new EchoFlex();
				// A short buffer stops parsing and the read fails.
				if (!ec.Read(data, ref idx, Version))
				{
					return false;
				}
				Items[i] = ec;
			}
			return true;
		}

		public class EchoFlex
		{
			public ushort Id;

			public float Distance;
			public float Start;
			public float Length;
			public float Amplitude;
			public float SignalReliability;
			public float Mobility;
			public float LevelEchoProbability;
			public float InterfaceEchoProbability;

			internal bool Read(byte[] data, ref int idx, int version)
			{
				// A version 1 record is 30 bytes: a ushort id and seven floats. Version 2 adds
				// InterfaceEchoProbability, making 34 bytes.
				if (idx + (version >= 2 ? 34 : 30) > data.Length)
				{
					return false;
				}

				Id = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
				idx += 2;

				Distance = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;

				Start = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;

				Length = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;

				Amplitude = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;

				SignalReliability = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;

				Mobility = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;

				LevelEchoProbability = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;

				// For version 1 this field keeps its default of 0.
				if (version >= 2)
				{
					InterfaceEchoProbability = ByteArray.BytesToFloatVVO3(data, idx);
					idx += 4;
				}

				return true;
			}
		}
	}
}
