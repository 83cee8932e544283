/*
 * Reads an FMCW echo list: a version byte, a two-byte count, then one record per echo, each parsed
 * by Echo.Read. Unlike the Flex list reader, it accepts any version.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class EchoDataFmcw : EchoDataPuls
	{
		public EchoDataFmcw(EchoDataItem.CurveTypes curveType)
			: base(curveType)
		{
			Items = new Echo[0];
		}
		public override bool Read(byte[] data, ref int idx)
		{
			Version = data[idx++];

			EchoCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2, false);
			idx += 2;

			Items = new Echo[EchoCount];
			for (int i = 0; i < Items.Length; i++)
			{
				Echo ec = new Echo();
				// Stops at the first record that fails; the later entries of Items stay null.
				if (!ec.Read(data, ref idx))
					return false;
				Items[i] = ec;
			}
			return true;
		}
	}
}
