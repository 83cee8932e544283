/*
 * Plain data holders for the echo curve page. CurveDescription pairs a selected curve item and a
 * part number with its own point list, and decides once, at construction, whether the curve is
 * drawn against the second Y axis. EchoArea and SilFunctionTestData are mutable property bags with
 * no behaviour of their own.
 */
using NGraphics;
using System.Collections.Generic;
using static ZALVAREN.APP.ServiceInterface.EchoCurve;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
	public class CurveDescription
	{
		public CurveDescription(CurveSelectionItem CurveItem, int CurvePartNumber = 0)
		{
			// The point list starts empty and is filled by callers; only the reference is
			// read-only from outside, not the list contents.
			CurvePoints = new List<NGraphics.Point>();
			this.CurveItem = CurveItem;
			this.CurvePartNumber = CurvePartNumber;
			// Only the Distance selection goes on the second Y axis; every other curve id uses the
			// first axis.
			IsOnSecondYAxie = CurveItem.Id == EchoCurvesSelection.Distance;
		}

		public bool IsOnSecondYAxie { get; private set; }

		public int CurvePartNumber { get; private set; }

		public CurveSelectionItem CurveItem { get; private set; }

		public List<NGraphics.Point> CurvePoints { get; private set; }
	}

	public class EchoArea
	{
		public int Id { get; set; }

		public double Amplitude { get; set; }
		public double Distance { get; set; }
		public double Length { get; set; }
		public double LevelEchoProbability { get; set; }
		public double Start { get; set; }

		public double AmplitudeStc { get; set; }

		
		public double FalseEchoProbability { get; set; }

	
		public double RelAmplitude { get; set; }

		public double Threashold { get; set; }

		public double Mobility { get; set; }

		public double SignalReliability { get; set; }

		public EchoArea() { }

	}

	public class SilFunctionTestData
	{
		public  bool TestResult { get; set; }
		public string TestResultText { get; set; }

		public  bool MaxAdjustmentVisible { get; set; }

		public  double MaxAdjustment { get; set; }

		public double CompareRegionMin { get; set; }
		public double CompareRegionMax { get; set; }
	}
}
