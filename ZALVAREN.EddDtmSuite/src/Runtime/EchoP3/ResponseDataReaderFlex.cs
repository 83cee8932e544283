/*
 * Walks a Flex response buffer made of tagged blocks. Each block starts with a two-byte type tag
 * read by EchoDataItem.ReadNextType; the matching parser reads the block and advances idx to the
 * next tag. Parsed blocks are stored in the public fields, and a later block of the same type
 * replaces an earlier one. An unknown tag or the end of the buffer ends the walk with true. A
 * parser failure returns false at once, and blocks stored before it stay set. With readOneElement
 * true, exactly one block is handled and idx is left for the caller.
 */
using ZALVAREN.EddDtmSuite.Runtime.EchoP3;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class ResponseDataReaderFlex
	{
		byte[] responseData;


		public CurveDataFlex RawEchoCurve;
		public CurveDataFlex BaselineCurve;
		public CurveDataFlex DifferenceBaselineCurve;
		public EchoDataFlex EchoList;
		public AdditionalInformationEchoCurveFlex AddCurveData;
		public DetectionCurveFlex DetectionCurve;

		/// <summary>
		/// Interpretiert Daten als Kennlinien- oder Echolisten-Antwort
		/// </summary>
		public bool Read(byte[] responseData)
		{
			int idx = 0;

			// Starts at offset 0 and reads blocks until the end or an unknown tag.
			return this.Read(responseData, false, ref idx);

		}

		public bool Read(byte[] responseData, bool readOneElement, ref int idx)
		{
			bool ret = true;

			this.responseData = responseData;

			do
			{
				EchoDataItem.CurveTypes curveType = EchoDataItem.ReadNextType(responseData, idx);
				// Skips the tag; each parser starts at the block's version byte.
				idx += 2;
				switch (curveType)
				{
					case EchoDataItem.CurveTypes.EchoList: //0x08
						{
							EchoList = new EchoDataFlex(curveType);
							if (!EchoList.Read(responseData, ref idx)) { return false; }
							break;
						}
					case EchoDataItem.CurveTypes.RawEchoCurve: //0x1,
						{
							RawEchoCurve = new CurveDataFlex(curveType);
							if (!RawEchoCurve.Read(responseData, ref idx)) { return false; }
							break;
						}
					case EchoDataItem.CurveTypes.Baseline: //0x0100
						{
							BaselineCurve = new CurveDataFlex(curveType);
							if (!BaselineCurve.Read(responseData, ref idx)) { return false; }
							break;
						}
					case EchoDataItem.CurveTypes.DifferenceBaseline: //0x0200
						{
							DifferenceBaselineCurve = new CurveDataFlex(curveType);
							if (!DifferenceBaselineCurve.Read(responseData, ref idx)) { return false; }
							break;
						}
					case EchoDataItem.CurveTypes.AddCurveData: //0x0040
						{
							AddCurveData = new AdditionalInformationEchoCurveFlex(curveType);
							if (!AddCurveData.Read(responseData, ref idx)) { return false; }
							break;
						}
					// Tag 0x0400, not DetectionCurve 0x0004, selects the threshold parser here.
					case EchoDataItem.CurveTypes.DetectionCurveInfo: //0x0400
						{
							DetectionCurve = new DetectionCurveFlex(curveType);
							if (!DetectionCurve.Read(responseData, ref idx)) { return false; }
							break;
						}
					default:
						{
							// An unknown tag, including 0x0004 and the FMCW-only types, skips the
							// rest of the buffer, and Read still returns true.
							idx = responseData.Length;
							break;
						}
				}
			} while (idx < responseData.Length && !readOneElement);

			return ret;
		}
	}
}
