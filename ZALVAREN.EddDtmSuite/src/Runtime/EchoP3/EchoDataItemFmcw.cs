/*
 * Base holder for an FMCW response block. It stores the curve type given at construction and a
 * public Version byte. ReadNextType decodes the two-byte type tag at a position.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class EchoDataItemFmcw
	{
		/// <summary>
		/// Each type uses its own bit.
		/// </summary>
		public enum CurveTypes
		{
			undefined = 0x0000,
			RawEchoCurve = 0x0001,
			PullUpFilteredCurve = 0x0002,
			DetectionCurve = 0x0004,
			EchoList = 0x0008,
			FalseSignalCurve = 0x0010,
			AddCurveData = 0x0040,
			OverfillingDetectionData = 0x0080,
			Baseline = 0x0100,
			DifferenceBaseline = 0x0200,
			DetectionCurveInfo = 0x0400
		}

		CurveTypes curveType;
		public byte Version;
		public EchoDataItemFmcw(CurveTypes curveType)
		{
			this.curveType = curveType;
		}

		public CurveTypes CurveType
		{
			get
			{
				return curveType;
			}
		}
		/// <summary>
		/// Does not advance idx; callers add 2 themselves.
		/// </summary>
		public static CurveTypes ReadNextType(byte[] data, int idx)
		{
			return (CurveTypes)ByteArray.BytesToLongVVO3(data, idx, 2, false);
		}
		/// <summary>
		/// The base version consumes nothing and succeeds.
		/// </summary>
		public virtual bool Read(byte[] data, ref int idx)
		{
			return true;
		}

	}
}
