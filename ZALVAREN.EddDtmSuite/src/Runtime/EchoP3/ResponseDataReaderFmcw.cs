/*
 * Walks an FMCW response buffer in the same way as the Flex reader. It reads a two-byte type tag
 * with EchoDataItem.ReadNextType, creates the parser for that tag, and lets that parser advance
 * idx. Curve-like blocks (raw, pull-up filtered, detection, false signal and SIL function test)
 * all use CurveDataFmcw, stored in separate fields. The echo list, the additional data and the
 * overfill block have their own parsers. A repeated tag replaces the earlier block. A failed
 * parser returns false at once. An unknown tag ends the walk with true. With readOneElement true,
 * only one block is read and idx is left at the next tag.
 */
using ZALVAREN.EddDtmSuite.Runtime.EchoP3;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class ResponseDataReaderFmcw
	{
		byte[] responseData;


		public CurveDataFmcw RawEchoCurve;
		public CurveDataFmcw PullUpFilteredCurve;
		public CurveDataFmcw DetectionCurve;
		public CurveDataFmcw FalseSignalCurve;
		public EchoDataFmcw EchoList;
		public AdditionalInformationEchoCurveFmcw AddCurveData;
		public OverfillingDetectionDataFmcw OverfillingDetection;
		public CurveDataFmcw SilFunctionTestCurve;
		public SilFunctionTestDataFmcw SilFunctionTestDataFmcw;

		/// <summary>
		/// Interpretiert Daten als Kennlinien- oder Echolisten-Antwort
		/// </summary>
		public bool Read(byte[] responseData)
		{
			int idx = 0;

			// Reads the whole buffer starting at offset 0.
			return this.Read(responseData, false, ref idx);

		}

		public bool Read(byte[] responseData, bool readOneElement, ref int idx)
		{
			bool ret = true;

			this.responseData = responseData;

			do
			{
				// The tags use EchoDataItem.CurveTypes, so the SIL function test tag matched below
				// comes from that enum.
				EchoDataItem.CurveTypes curveType = EchoDataItem.ReadNextType(responseData, idx);
				idx += 2;
				switch (curveType)
				{
					// Here tag 0x0004 is a compressed curve read by CurveDataFmcw, whereas the
					// Flex reader stops on this tag.
					case EchoDataItem.CurveTypes.DetectionCurve: //0x4,
						{
							DetectionCurve = new CurveDataFmcw(curveType);
							if (!DetectionCurve.Read(responseData, ref idx)) { return false; }
							break;
						}
					case EchoDataItem.CurveTypes.EchoList: //0x08
						{
							EchoList = new EchoDataFmcw(curveType);
							if (!EchoList.Read(responseData, ref idx)) { return false; }
							break;
						}
					case EchoDataItem.CurveTypes.PullUpFilteredCurve: //0x2,
						{
							PullUpFilteredCurve = new CurveDataFmcw(curveType);
							if (!PullUpFilteredCurve.Read(responseData, ref idx)) { return false; }
							break;
						}
					case EchoDataItem.CurveTypes.SilFunctionTestCurve: //0x800
						{
							SilFunctionTestCurve = new CurveDataFmcw(curveType);
							if (!SilFunctionTestCurve.Read(responseData, ref idx)) { return false; }
							break;
						}
					case EchoDataItem.CurveTypes.RawEchoCurve: //0x1,
						{
							RawEchoCurve = new CurveDataFmcw(curveType);
							if (!RawEchoCurve.Read(responseData, ref idx)) { return false; }
							break;
						}
					case EchoDataItem.CurveTypes.FalseSignalCurve: //0x10
						{
							FalseSignalCurve = new CurveDataFmcw(curveType);
							if (!FalseSignalCurve.Read(responseData, ref idx)) { return false; }
							break;
						}
					case EchoDataItem.CurveTypes.AddCurveData: //0x0040
						{
							AddCurveData = new AdditionalInformationEchoCurveFmcw(curveType);
							if (!AddCurveData.Read(responseData, ref idx)) { return false; }
							break;
						}
					case EchoDataItem.CurveTypes.OverfillingDetectionData: //0x0080
						{
							OverfillingDetection = new OverfillingDetectionDataFmcw(curveType);
							if (!OverfillingDetection.Read(responseData, ref idx)) { return false; }
							break;
						}
					// Baseline, DifferenceBaseline, DetectionCurveInfo and every other unlisted
					// tag skip the rest of the buffer, and Read still returns true.
					default:
						{
							idx = responseData.Length;
							break;
						}
				}
			} while (idx < responseData.Length && !readOneElement);

			return ret;
		}

	}
}
