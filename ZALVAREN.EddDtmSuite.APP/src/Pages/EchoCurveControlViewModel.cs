 /*
  * Keeps the view state for a zoomable echo-curve chart. It turns echo diagrams from a diagnosis
  * service into curve point lists, echo areas, distance markers and SIL test data, and keeps axis
  * ranges, zoom scales and pixel offsets consistent with each other. The constructor reads the
  * device type and localized labels, then sets isInitialized so that later changes raise events.
  * InitializeCurves must run before EchoCurveUpdate, because an update only fills the curve
  * descriptions that already exist. Setters form chains: Range feeds MaxXStandardRange and
  * possibly MaxX, and MaxX refits ZoomScaleX and OffsetX. NewEchoData and ViewAreaChanged tell the
  * view to redraw after data or viewport changes.
  */
 using NGraphics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
	public class EchoCurveControlViewModel : IZoomableCurveControlViewModel
	{
		#region Events

		/// <summary>
		/// Lets callers outside the class raise ViewAreaChanged; like every other raise in this
		/// class, it stays silent until the constructor has finished.
		/// </summary>
		public void SendViewAreaChanged()
		{
			if (isInitialized)
				ViewAreaChanged?.Invoke();
		}

		/// <summary>
		/// Raised after EchoCurveUpdate receives non-null data and after ClearCurve, once the
		/// instance is initialized.
		/// </summary>
		public Action NewEchoData { get; set; }
		/// <summary>
		/// A public delegate field rather than an event, raised after visibility toggles, zoom
		/// resets and clicks on the chart.
		/// </summary>
		public Action ViewAreaChanged;

		#endregion Events

		#region Properties

		public bool IsP3Sensor { get; private set; }

		public bool IsFlex { get; private set; }
		
		public bool IsFmcw { get; private set; }

		public bool IsFmcwV2 { get; private set; }

		public bool IsAura { get; private set; }

		public double ResolutionDeviceFactor { get; set; }

		#endregion Properties

		#region Variables

		/// <summary>
		/// Diagnosis service used for the device type, localized texts and parameter values in
		/// IsAdjustmentVisible.
		/// </summary>
		IDiagnosis dm;

		/// <summary>
		/// Becomes true only at the end of the constructor, so setters that run during construction
		/// raise no events.
		/// </summary>
		private bool isInitialized = false;

		/// <summary>
		/// Upper bounds on the total zoom (ZoomScale times ZoomScaleTemp). They stay 0 until
		/// CalculateMaxZoomScale runs, which happens the first time GraphWidth is set.
		/// </summary>
		private double maxZoomScaleX = 0;
		private double maxZoomScaleY = 0;

		#endregion Variables

		#region Constructor

		public EchoCurveControlViewModel(IDiagnosis dm)
		{
			// Type info is read once here for the device flags; IsAdjustmentVisible reads it again
			// on each call.
			var ti = dm.GetTypeInfo();

			this.dm = dm;
			CurveDescriptions = new ObservableCollection<CurveDescription>();
			EchoAreas = new List<EchoArea>();

			// A temporary zoom of 1 means no extra zoom. GraphWidth and GraphHeight are still 0,
			// so the clamping in these setters is skipped.
			ZoomScaleXTemp = 1;
			ZoomScaleYTemp = 1;

			IsP3Sensor = ti.VvoGeneration == ZALVAREN.APP.ServiceInterface.DeviceInformation.VvoGenerations.P3;
			IsFlex = P3Functions.IsFlex(ti.DtmTypeId);
			IsFmcw = P3Functions.IsFmcw(ti.DtmTypeId);
			IsFmcwV2 = P3Functions.IsPuls2x(ti.DtmTypeId);
			IsAura = P3Functions.IsAura(ti.DtmTypeId);

			// Assigns the backing fields directly, which bypasses the MinY/MaxY setters and their
			// zoom refit while the graph has no size.
			MinYValue = 0;
			MaxYValue = 120;

			// Standard range first: its setters pull the extended range out to include it. MinX
			// stays at 0 because a change below 0.0001 is ignored, and MaxX becomes 1 without a
			// refit because GraphWidth is 0.
			MinXStandardRange = 0;
			MaxXStandardRange = 1;
			MinXExtendedRange = 0;
			MaxXExtendedRange = 1;
			MinX = MinXStandardRange;
			MaxX = MaxXStandardRange;

			DistanceStatus = DistanceStatus.NotAvailable;
			Distance2Status = DistanceStatus.NotAvailable;

			ResolutionDeviceFactor = 1;

			// Flex devices and P3 sensors use different text keys for the range and second
			// distance labels.
			RangeText = dm.GetLocalizedText(IsFlex ? "4702" : "userA_sId_229");
			RangeExtendedText = dm.GetLocalizedText(IsFlex ? "userB_sId_120412_082139" : "userC_sId_379");
			EndOfEffectiveFalseSignalSuppressionText = this.dm.GetLocalizedText("178");
			DistanceText = this.dm.GetLocalizedText("8");
			Distance2Text = dm.GetLocalizedText(IsP3Sensor ? "130" : "128");

			EchoAreaIdText = this.dm.GetLocalizedText("2801");
			EchoAreaDistanceText = this.dm.GetLocalizedText("2802");
			EchoAreaLengthText = this.dm.GetLocalizedText("2804");
			EchoAreaAmplitudeText = this.dm.GetLocalizedText("2706");
			EchoAreaFalseEchoProbabilityText = this.dm.GetLocalizedText("userC_sId_368");
			EchoAreaDetectionReliabilityText = this.dm.GetLocalizedText("userC_sId_120426_144043");
			EchoAreaSignalReliabilityText = this.dm.GetLocalizedText("4654");
			EchoAreaMobilityText = this.dm.GetLocalizedText("userC_sId_94");

			EchoAreaLevelEchoProbabilityP3Text = this.dm.GetLocalizedText("userB_sId_598");
			EchoAreaLevelEchoProbabilityP2Text = this.dm.GetLocalizedText("2805");
			EchoAreaAmplitudeStcText = this.dm.GetLocalizedText("2704");
			EchoAreaThreasholdText = this.dm.GetLocalizedText("2703");

			NoEchoDataText  = this.dm.GetLocalizedText("userC_sId_16");
			NoEchoDataVisible = true;

			SilFunctionTestMaxAdjustmentText = this.dm.GetLocalizedText("userC_sId_230704_111836");
			SilFunctionTestWithMediumSuccessText = this.dm.GetLocalizedText("userC_sId_230704_095031");
			SilFunctionTestWithMediumFailedText = this.dm.GetLocalizedText("userC_sId_230704_095031");
			SilFunctionTestWithoutMediumSuccessText = this.dm.GetLocalizedText("userC_sId_230704_094921");
			SilFunctionTestWithoutMediumFailedText = this.dm.GetLocalizedText("userC_sId_230704_094921");

			// Set last so that events start only once every label and default is in place.
			isInitialized = true;
		}

		/// <summary>
		/// Returns false for Aura devices. For Puls42 devices it also returns false when
		/// AdjustmentMode_Mode reads "1" or Output2Mode_Mode reads "0". In every other case,
		/// including null parameter values, it returns true.
		/// </summary>
		public bool IsAdjustmentVisible()
		{
			if (P3Functions.IsAura(dm.GetTypeInfo().DtmTypeId))
				return false;

			if (P3Functions.IsPuls42(dm.GetTypeInfo().DtmTypeId))
			{
				string valueP42 = dm.GetParameterValue("AdjustmentMode_Mode");
				if (valueP42 != null && valueP42 == "1")
				{
					return false;
				}

				string valueP43 = dm.GetParameterValue("Output2Mode_Mode");
				if (valueP43 != null && valueP43 == "0")
				{
					return false;
				}
			}

			return true;
		}
		#endregion Constructor

		#region Curves

		/// <summary>
		/// Adds one description with part number 0 per selected curve. LineAmp gets a second
		/// description with part 1, which later binds to the next LineAmp curve in the data.
		/// Entries are appended, so calling this twice duplicates them.
		/// </summary>
		public void InitializeCurves(List<CurveSelectionItem> SelectionCurves)
		{
			foreach (var item in SelectionCurves)
			{
				CurveDescriptions.Add(new CurveDescription(item, 0));
				if (item.Id == EchoCurve.EchoCurvesSelection.LineAmp)
				{
					CurveDescriptions.Add(new CurveDescription(item, 1));
				}
			}
		}

        /// <summary>
        /// Unwraps the diagram from a P2 or P3 request. Any other object, or a request with null
        /// Data, passes null on, which switches to the no-data state.
        /// </summary>
        public void EchoCurveUpdate(object rq)
        {
            EchoAreaVisible = null;
			EchoAreas.Clear();

			ZALVAREN.APP.ServiceInterface.EchoDiagram data = null;
            if (rq is EchoCurveRequestP2 rqP2 && rqP2.Data != null)
            {
				data = rqP2.Data;
            }
            else if (rq is EchoCurveRequestP3 rqP3 && rqP3.Data != null)
            {
 				data = rqP3.Data;
           }
			this.EchoCurveUpdate(data);

		}

		/// <summary>
		/// Copies one diagram into the bound properties, the echo areas and the curve points, then
		/// raises NewEchoData. Null data only sets NoEchoDataVisible and leaves the earlier values
		/// and curve points in place.
		/// </summary>
		public void EchoCurveUpdate(ZALVAREN.APP.ServiceInterface.EchoDiagram data)
		{
			// Clearing the selection keeps EchoAreaVisibleId, because that setter ignores null. An
			// area with the same Id in the new data is selected again below.
			EchoAreaVisible = null;
			EchoAreas.Clear();
			
			if (data != null)
			{
				NoEchoDataVisible = false;
				DistanceUnit = data.DistanceUnit;

				// P2 data fills the range values but keeps both range markers hidden.
				if (data is ZALVAREN.APP.ServiceInterface.EchoDiagramP2 P2Data)
				{
					var addData = P2Data.AddData;
					// The Range and RangeExtended setters recompute MaxXStandardRange as their sum
					// and move MaxX when the standard range is shown.
					Range = addData.RangeEnd;
					RangeIsVisible = false;
					RangeExtended = addData.AddRange;
					RangeExtendedIsVisible = false;
					Distance = addData.Distance;
					DistanceStatus = addData.DistanceStatus;
					DistanceEchoStatus = addData.LevelEchoStatus;
					AdjustmentMax = addData.MaxAdjustment;
					AdjustmentMin = addData.MinAdjustment;

					// The second distance is written only for interface measurements; otherwise
					// Distance2 keeps its previous values.
					if (addData.IsInterfaceMeasurement)
					{
						Distance2 = addData.InterfaceDistance;
						Distance2Status = addData.InterfaceDistanceStatus;
						Distance2EchoStatus = addData.InterfaceEchoStatus;
					}

					if (P2Data.Echos != null)
					{
						foreach (var item in P2Data.Echos)
						{
							EchoArea eca = new EchoArea
							{
								Id = item.Id,
								Amplitude = item.Amplitude,
								AmplitudeStc = item.AmplitudeStc,
								Distance = item.Distance,
								FalseEchoProbability = item.FalseEchoProbability,
								Length = item.Length,
								LevelEchoProbability = item.LevelEchoProbability,
								RelAmplitude = item.RelAmplitude,
								Start = item.Start,
								Threashold = item.Threashold,
							};
							EchoAreas.Add(eca);
							if (eca.Id == EchoAreaVisibleId)
							{
								EchoAreaVisible = eca;
							}
						}
					}
				}
				else if (data is ZALVAREN.APP.ServiceInterface.EchoDiagramP3 P3Data)
				{
					// If both Flex and Puls data are present, only the Flex block is applied.
					if (P3Data.AddDataFlex != null)
					{
						var addData = P3Data.AddDataFlex;
						EndOfEffectiveFalseSignalSuppression = addData.EndOfEffectiveFalseSignalSuppression;
						FocusRangeEnd = addData.FocusRangeEnd;
						FocusRangeStart = addData.FocusRangeStart;
						AdjustmentMax = addData.LevelAdjustmentMax;
						AdjustmentMin = addData.LevelAdjustmentMin;
						Distance = addData.LevelDistance;
						DistanceStatus = addData.LevelDistanceState;
						DistanceEchoStatus = addData.LevelEchoStatus;
						Range = addData.ProbleLength;
						RangeIsVisible = true;
						RangeExtended = addData.ProbeEndSafety;
						RangeExtendedIsVisible = true;

						if (addData.IsInterfaceMeasurement)
						{
							Distance2 = addData.InterfaceDistance;
							Distance2Status = addData.InterfaceDistanceStatus;
							Distance2EchoStatus = addData.InterfaceEchoStatus;
						}
					}
					else if (P3Data.AddDataPuls != null)
					{
						var addData = P3Data.AddDataPuls;
						Distance = addData.Distance;
						DistanceStatus = addData.DistanceStatus;
						DistanceEchoStatus = addData.LevelEchoStatus;
						FocusRangeEnd = addData.FocusRangeEnd;
						FocusRangeStart = addData.FocusRangeStart;
						AdjustmentMax = addData.MaxAdjustment;
						AdjustmentMin = addData.MinAdjustment;
						Range = addData.VesselHeight;
						// The range marker is hidden for IsFmcwV2 devices; the extended range
						// marker is always shown for Puls data.
						RangeIsVisible = !IsFmcwV2;
						RangeExtended = addData.AddRange;
						RangeExtendedIsVisible = true;
					}

					if (P3Data.Echos != null)
					{
						foreach (var item in P3Data.Echos)
						{
							EchoArea eca = new EchoArea
							{
								Id = item.Id,
								Amplitude = item.Amplitude,
								Distance = item.Distance,
								Length = item.Length,
								LevelEchoProbability = item.LevelEchoProbability,
								Mobility = item.Mobility,
								SignalReliability = item.SignalReliability,
								Start = item.Start,
							};
							EchoAreas.Add(eca);
							if (eca.Id == EchoAreaVisibleId)
							{
								EchoAreaVisible = eca;
							}
						}
					}
					
					// Both SIL objects are replaced only when the diagram carries SIL data;
					// otherwise the previous ones stay. A TestResult of 1 counts as success and
					// chooses the success text.
					if (P3Data.SilFunctionTestData != null)
					{
						SilFunctionTestDataWithMedium = new SilFunctionTestData
						{
							CompareRegionMin = P3Data.SilFunctionTestData.WithMedium.CompareRegionBegin,
							CompareRegionMax = P3Data.SilFunctionTestData.WithMedium.CompareRegionEnd,
							MaxAdjustment = P3Data.SilFunctionTestData.WithMedium.MaxAdjustmentPoint,
                            MaxAdjustmentVisible = P3Data.SilFunctionTestData.WithMedium.PredictionUpperAdjustmentValid,
                            TestResult = P3Data.SilFunctionTestData.WithMedium.TestResult == 1,
							TestResultText = P3Data.SilFunctionTestData.WithMedium.TestResult == 1 ? SilFunctionTestWithMediumSuccessText : SilFunctionTestWithMediumFailedText,
						};
						SilFunctionTestDataWithoutMedium = new SilFunctionTestData
						{
							CompareRegionMin = P3Data.SilFunctionTestData.WithoutMedium.CompareRegionBegin,
							CompareRegionMax = P3Data.SilFunctionTestData.WithoutMedium.CompareRegionEnd,
							MaxAdjustment = P3Data.SilFunctionTestData.WithoutMedium.MaxAdjustmentPoint,
							MaxAdjustmentVisible = P3Data.SilFunctionTestData.WithoutMedium.PredictionUpperAdjustmentValid,
							TestResult = P3Data.SilFunctionTestData.WithoutMedium.TestResult == 1,
							TestResultText = P3Data.SilFunctionTestData.WithoutMedium.TestResult == 1 ? SilFunctionTestWithoutMediumSuccessText : SilFunctionTestWithoutMediumFailedText,
						};
					}
				}

				if (data?.Curves != null)
				{
					// Starts from the current extended range, so across updates that range can
					// only grow and never shrinks.
					double MinDistance = MinXExtendedRange;
					double MaxDistance = MaxXExtendedRange;

					bool Update = false;

					for (int i = 0; i < CurveDescriptions.Count; ++i)
					{
						var desc = CurveDescriptions[i];
						// Part 0 takes the first curve of the matching type. For part N the search
						// continues after it to the Nth further match. Example: types [A, LineAmp,
						// B, LineAmp], part 1: idxStart is 1, index 2 is skipped, index 3 gives nr
						// 1 and is taken. Without a further match, the first curve is kept.
						var curve = data.Curves.FirstOrDefault(c => c.CurveType == desc.CurveItem.Id);
						if (desc.CurvePartNumber > 0)
						{
							int idxStart = data.Curves.IndexOf(curve);
							int nr = 0;
							for (int j = idxStart + 1; j < data.Curves.Count; ++j)
							{
								var c = data.Curves[j];
								if (c.CurveType == desc.CurveItem.Id)
								{
									++nr;
									if (nr == desc.CurvePartNumber)
									{
										curve = c;
										break;
									}
								}
							}
						}

						// Points are cleared on every update, so a description with no matching
						// curve ends up empty.
						desc.CurvePoints.Clear();
						if (curve != null)
						{
							// With |=, one curve that widens the bounds is enough to apply the new
							// bounds.
							Update |= CreateCurve(curve, desc, ref MinDistance, ref MaxDistance);
						}
					}
					if (Update)
					{
						if (MinXExtendedRange > MinDistance) MinXExtendedRange = MinDistance;
						if (MaxXExtendedRange < MaxDistance) MaxXExtendedRange = MaxDistance;
						// The new bounds reach the axis only while the extended range is shown;
						// the MinX/MaxX setters then refit the zoom to the full width.
						if (ExtendedRangeVisible)
						{
							MinX = MinXExtendedRange;
							MaxX = MaxXExtendedRange;
						}
					}
				}

				// Raised only for non-null data; the null branch raises nothing.
				if (isInitialized) NewEchoData?.Invoke();
			}
			else
			{
				NoEchoDataVisible = true;
			}
		}

		/// <summary>
		/// Resets the echo area selection and shows the no-data state. Curve points and distance
		/// values are left as they are.
		/// </summary>
		public void ClearCurve()
		{
			EchoAreaVisible = null;
			EchoAreas.Clear();
			NoEchoDataVisible = true;

			if (isInitialized) NewEchoData?.Invoke();
		}

		#endregion Curves

		#region Achsen

		#region Graph Area

		/// <summary>
		/// Pixel offset of the X axis. The first clamp keeps MaxX from ending left of the graph's
		/// right edge, and the second keeps MinX from moving right of the left edge. Example: MinX
		/// 0, MaxX 10, ZoomScaleXDraw 100, GraphWidth 500 gives an allowed range of −500..0.
		/// </summary>
		double OffsetXValue;
		public double OffsetX
		{
			get { return OffsetXValue; }
			set
			{
				double offsetX = value;
				// The right-edge clamp applies only once the graph has a real width.
				if (GraphWidth > 1)
				{
					if (offsetX < -(MaxX * ZoomScaleXDraw - GraphWidth))
					{
						offsetX = -(MaxX * ZoomScaleXDraw - GraphWidth);
					}
				}
				// Checked second, so when the data is narrower than the graph this clamp wins.
				// Example: bounds +100 and 0 with a value of 50 first become 100, then 0.
				if (offsetX > -(MinX * ZoomScaleXDraw))
				{
					offsetX = -(MinX * ZoomScaleXDraw);
				}
				if (OffsetXValue != offsetX) { OffsetXValue = offsetX; }
			}
		}

		/// <summary>
		/// Same clamping as OffsetX, using MinY/MaxY, ZoomScaleYDraw and GraphHeight.
		/// </summary>
		double OffsetYValue;
		public double OffsetY
		{
			get { return OffsetYValue; }
			set
			{
				double offsetY = value;
				if (GraphHeight > 1)
				{
					if (offsetY < -(MaxY * ZoomScaleYDraw - GraphHeight))
					{
						offsetY = -(MaxY * ZoomScaleYDraw - GraphHeight);
					}
				}
				if (offsetY > -(MinY * ZoomScaleYDraw))
				{
					offsetY = -(MinY * ZoomScaleYDraw);
				}
				if (OffsetYValue != offsetY) { OffsetYValue = offsetY; }
			}
		}

		/// <summary>
		/// Clamps the secondary Y axis with ZoomScaleY2Draw, which has no temporary zoom factor.
		/// </summary>
		double OffsetY2Value;
		public double OffsetY2
		{
			get { return OffsetY2Value; }
			set
			{
				double offsetY = value;
				if (GraphHeight > 1)
				{
					if (offsetY < -(MaxY2 * ZoomScaleY2Draw - GraphHeight))
					{
						offsetY = -(MaxY2 * ZoomScaleY2Draw - GraphHeight);
					}
				}
				if (offsetY > -(MinY2 * ZoomScaleY2Draw))
				{
					offsetY = -(MinY2 * ZoomScaleY2Draw);
				}
				if (OffsetY2Value != offsetY) { OffsetY2Value = offsetY; }
			}
		}

		/// <summary>
		/// Extra zoom factor on top of ZoomScaleX. The product may not drop below half the
		/// fit-to-width scale nor rise above maxZoomScaleX. Example: width 500, X range 0..10,
		/// ZoomScaleX 50: the product must be at least 25, so the factor is ≥ 0.5; maxZoomScaleX
		/// 5000 caps the factor at 100.
		/// </summary>
		double ZoomScaleXTempValue;
		public double ZoomScaleXTemp
		{
			get { return ZoomScaleXTempValue; }
			set
			{
				double zoom = value;
				if (GraphWidth > 1)
				{
					if (ZoomScaleX * zoom < GraphWidth / (MaxXValue - MinXValue) / 2)
					{
						zoom = GraphWidth / (MaxXValue - MinXValue) / ZoomScaleX / 2;
					}
					// Checked after the lower bound, so the maximum wins if the two bounds
					// conflict.
					if (ZoomScaleX * zoom > maxZoomScaleX)
					{
						zoom = maxZoomScaleX / ZoomScaleX;
					}
				}
				if (ZoomScaleXTempValue != zoom) { ZoomScaleXTempValue = zoom; }
			}
		}

		/// <summary>
		/// Same rule as ZoomScaleXTemp, using the Y range, GraphHeight and maxZoomScaleY.
		/// </summary>
		double ZoomScaleYTempValue;
		public double ZoomScaleYTemp
		{
			get { return ZoomScaleYTempValue; }
			set
			{
				double zoom = value;
				if (GraphHeight > 1)
				{
					if (ZoomScaleY * zoom < GraphHeight / (MaxYValue - MinYValue) / 2)
					{
						zoom = GraphHeight / (MaxYValue - MinYValue) / ZoomScaleY / 2;
					}
					if (ZoomScaleY * zoom > maxZoomScaleY)
					{
						zoom = maxZoomScaleY / ZoomScaleY;
					}
				}
				if (ZoomScaleYTempValue != zoom) { ZoomScaleYTempValue = zoom; }
			}
		}

		/// <summary>
		/// Pixels per X unit. It never falls below the scale that fits the whole MinX..MaxX range
		/// into the width. Example: width 500, range 10 gives at least 50.
		/// </summary>
		double ZoomScaleXValue;
		public double ZoomScaleX
		{
			get { return ZoomScaleXValue; }
			set
			{
				double zoom = value;
				if (GraphWidthValue > 1)
				{
					if (zoom < GraphWidthValue / (MaxXValue - MinXValue))
					{
						zoom = GraphWidthValue / (MaxXValue - MinXValue);
					}
				}
				if (ZoomScaleXValue != zoom) { ZoomScaleXValue = zoom; }
			}
		}

		/// <summary>
		/// Same lower bound for Y, using the height and MinY..MaxY.
		/// </summary>
		double ZoomScaleYValue;
		public double ZoomScaleY
		{
			get { return ZoomScaleYValue; }
			set
			{
				double zoom = value;
				if (GraphHeightValue > 1)
				{
					if (zoom < GraphHeightValue / (MaxYValue - MinYValue))
					{
						zoom = GraphHeightValue / (MaxYValue - MinYValue);
					}
				}
				if (ZoomScaleYValue != zoom) { ZoomScaleYValue = zoom; }
			}
		}

		/// <summary>
		/// Lower bound for the secondary Y axis, using MinY2..MaxY2.
		/// </summary>
		double ZoomScaleY2Value;
		public double ZoomScaleY2
		{
			get { return ZoomScaleY2Value; }
			set
			{
				double zoom = value;
				if (GraphHeightValue > 1)
				{
					if (zoom < GraphHeightValue / (MaxY2Value - MinY2Value))
					{
						zoom = GraphHeightValue / (MaxY2Value - MinY2Value);
					}
				}
				if (ZoomScaleY2Value != zoom) { ZoomScaleY2Value = zoom; }
			}
		}

		/// <summary>
		/// The effective scales that the offsets and the click-to-distance conversion use.
		/// </summary>
		public double ZoomScaleXDraw { get { return ZoomScaleX * ZoomScaleXTemp; } }
		public double ZoomScaleYDraw { get { return ZoomScaleY * ZoomScaleYTemp; } }
		public double ZoomScaleY2Draw { get { return ZoomScaleY2; } }

		public bool HasSecondaryYAxis { get; set; }

		/// <summary>
		/// The first real width fits the whole range. Later widths keep the zoom relative to the
		/// width. The width is stored before the scale changes, so the ZoomScaleX lower bound
		/// already uses the new width.
		/// </summary>
		double GraphWidthValue;
		public double GraphWidth
		{
			get { return GraphWidthValue; }
			set
			{
				if (Math.Abs(GraphWidthValue - value) > 0.0001)
				{
					double oldWidth = GraphWidthValue;
					GraphWidthValue = value;
					// A previous width below 1 counts as "not laid out yet".
					if (Math.Abs(oldWidth) < 1)
					{
						ZoomScaleX = value / (MaxXValue - MinXValue);
						OffsetX = -ZoomScaleX * MinX;
						CalculateMaxZoomScale();
					}
					else
					{
						// A scale of almost zero cannot be rescaled proportionally, so the full
						// view is restored instead.
						if (Math.Abs(ZoomScaleX) < 0.00001)
						{
							UnZoom();
						}
						else
						{
							// offsetPixel is the offset in data units, which keeps the same data
							// value at the left edge. Example: old width 500, new width 1000,
							// scale 50, offset −100 gives −2, then scale 100 and offset −200.
							var offsetPixel = OffsetX / ZoomScaleX;
							ZoomScaleX = ZoomScaleX / oldWidth * value;
							OffsetX = offsetPixel * ZoomScaleX;
							CalculateMaxZoomScale();
						}
					}
				}
			}
		}

		/// <summary>
		/// Same scheme as GraphWidth for Y, except that CalculateMaxZoomScale is not called here.
		/// </summary>
		double GraphHeightValue;
		public double GraphHeight
		{
			get { return GraphHeightValue; }
			set
			{
				if (Math.Abs(GraphHeightValue - value) > 0.0001)
				{
					double oldHeight = GraphHeightValue;
					GraphHeightValue = value;
					if (Math.Abs(oldHeight) < 1)
					{
						ZoomScaleY = value / (MaxYValue - MinYValue);
						OffsetY = ZoomScaleY * -MinY;
					}
					else
					{
						if (Math.Abs(ZoomScaleY) < 0.00001)
						{
							UnZoom();
						}
						else
						{
							var offsetPixel = OffsetY / ZoomScaleY;
							ZoomScaleY = ZoomScaleY / oldHeight * value;
							OffsetY = offsetPixel * ZoomScaleY;
						}
					}
				}
			}
		}

		/// <summary>
		/// Space left of the plot. The value is stored only after the scale is adjusted, so the
		/// else branch uses the old value. ShowOrHideEchoDataAtDistance subtracts it from click
		/// positions.
		/// </summary>
		double GraphLeftSpaceValue;
		public double GraphLeftSpace
		{
			get { return GraphLeftSpaceValue; }
			set
			{
				if (Math.Abs(GraphLeftSpaceValue - value) > 0.0001)
				{
					// While the stored space is below 1, ZoomScaleX is set to the new value
					// divided by the X range.
					if (Math.Abs(GraphLeftSpaceValue) < 1)
					{
						ZoomScaleX = value / (MaxXValue - MinXValue);
						OffsetX = -ZoomScaleX * MinX;
					}
					else
					{
						// Otherwise the scale changes by old space divided by new space, for
						// example 40 → 80 halves it.
						ZoomScaleX = ZoomScaleX * GraphLeftSpaceValue / value;
					}
					CalculateMaxZoomScale();
					GraphLeftSpaceValue = value;
				}
			}
		}

		/// <summary>
		/// Private; a change of more than 0.0001 refits ZoomScaleX so that MinX..MaxX fills the
		/// width, and resets OffsetX so that MinX sits at the left edge.
		/// </summary>
		double MinXValue;
		public double MinX
		{
			get { return MinXValue; }
			private set
			{
				if (Math.Abs(MinXValue - value) > 0.0001)
				{
					MinXValue = value;
					if (GraphWidth > 0)
					{
						ZoomScaleX = GraphWidth / (MaxXValue - MinXValue);
						OffsetX = -ZoomScaleX * MinXValue;
					}
				}
			}
		}

		double MaxXValue;
		public double MaxX
		{
			get { return MaxXValue; }
			private set
			{
				if (Math.Abs(MaxXValue - value) > 0.0001)
				{
					MaxXValue = value;
					if (GraphWidth > 0)
					{
						ZoomScaleX = GraphWidth / (MaxXValue - MinXValue);
						OffsetX = -ZoomScaleX * MinXValue;
					}
				}
			}
		}

		/// <summary>
		/// Public counterpart of MinX for the Y axis; it refits ZoomScaleY and OffsetY once the
		/// height is known.
		/// </summary>
		double MinYValue;
		public double MinY
		{
			get { return MinYValue; }
			set
			{
				if (Math.Abs(MinYValue - value) > 0.0001)
				{
					MinYValue = value;
					if (GraphHeight > 0)
					{
						ZoomScaleY = GraphHeight / (MaxYValue - MinYValue);
						OffsetY = -ZoomScaleY * MinYValue;
					}
				}
			}
		}

		double MaxYValue;
		public double MaxY
		{
			get { return MaxYValue; }
			set
			{
				if (Math.Abs(MaxYValue - value) > 0.0001)
				{
					MaxYValue = value;
					if (GraphHeight > 0)
					{
						ZoomScaleY = GraphHeight / (MaxYValue - MinYValue);
						OffsetY = -ZoomScaleY * MinYValue;
					}
				}
			}
		}

		/// <summary>
		/// The secondary Y bounds refit ZoomScaleY2 and OffsetY2 the same way.
		/// </summary>
		double MinY2Value;
		public double MinY2
		{
			get { return MinY2Value; }
			set
			{
				if (Math.Abs(MinY2Value - value) > 0.0001)
				{
					MinY2Value = value;
					if (GraphHeight > 0)
					{
						ZoomScaleY2 = GraphHeight / (MaxY2Value - MinY2Value);
						OffsetY2 = -ZoomScaleY2 * MinY2Value;
					}
				}
			}
		}

		double MaxY2Value;
		public double MaxY2
		{
			get { return MaxY2Value; }
			set
			{
				if (Math.Abs(MaxY2Value - value) > 0.0001)
				{
					MaxY2Value = value;
					if (GraphHeight > 0)
					{
						ZoomScaleY2 = GraphHeight / (MaxY2Value - MinY2Value);
						OffsetY2 = -ZoomScaleY2 * MinY2Value;
					}
				}
			}
		}

		/// <summary>
		/// Bounds for the extended view. They only grow, widened by the standard-range setters and
		/// by curve data.
		/// </summary>
		public double MinXExtendedRange { get; private set; }
		public double MaxXExtendedRange { get; private set; }

		/// <summary>
		/// Setting the standard bounds pushes the extended bounds outward when needed, so the
		/// extended range always contains the standard one.
		/// </summary>
		double MinXStandardRangeValue;
		public double MinXStandardRange
		{
			get { return MinXStandardRangeValue; }
			private set { MinXStandardRangeValue = value; if (MinXExtendedRange > MinXStandardRangeValue) MinXExtendedRange = MinXStandardRangeValue; }
		}

		double MaxXStandardRangeValue;
		public double MaxXStandardRange
		{
			get { return MaxXStandardRangeValue; }
			private set { MaxXStandardRangeValue = value; if (MaxXExtendedRange < MaxXStandardRangeValue) MaxXExtendedRange = MaxXStandardRangeValue; }
		}

		public string YUnit { get; set; }
		public string Y2Unit { get; set; }
		
		#endregion Graph Area

		#region Echo Data

		public string DistanceUnit { get; set; }

		public double Distance { get; set; }
		public DistanceStatus DistanceStatus { get; set; }
		public EchoStatus DistanceEchoStatus { get; set; }
		public double Distance2 { get; set; }
		public DistanceStatus Distance2Status { get; set; }
		public EchoStatus Distance2EchoStatus { get; set; }

		public double AdjustmentMin { get; set; }
		public double AdjustmentMax { get; set; }

		/// <summary>
		/// Example: Range 5 and RangeExtended 0.5 give MaxXStandardRange 5.5. That also raises
		/// MaxXExtendedRange to at least 5.5 and sets MaxX when the standard view is shown.
		/// </summary>
		double RangeValue;
		public double Range
		{
			get { return RangeValue; }
			set
			{
				if (Math.Abs(RangeValue - value) > 0.0001)
				{
					RangeValue = value;
					MaxXStandardRange = RangeValue + RangeExtendedValue;
					if (!ExtendedRangeVisible)
					{
						MaxX = MaxXStandardRange;
					}
				}
			}
		}

		double RangeExtendedValue;
		public double RangeExtended
		{
			get { return RangeExtendedValue; }
			set
			{
				if (Math.Abs(RangeExtendedValue - value) > 0.0001)
				{
					RangeExtendedValue = value;
					MaxXStandardRange = RangeValue + RangeExtendedValue;
					if (!ExtendedRangeVisible)
					{
						MaxX = MaxXStandardRange;
					}
				}
			}
		}

		public double EndOfEffectiveFalseSignalSuppression { get; set; }

		public bool RangeIsVisible { get; private set; }
		public bool RangeExtendedIsVisible { get; private set; }

		public double FocusRangeStart { get; set; }
		public double FocusRangeEnd { get; set; }

		public double FocusRange2Start { get; set; }
		public double FocusRange2End { get; set; }

		#endregion Echo Data

		#region Echo Curve Data

		public string RangeText { get; set; }
		public string RangeExtendedText { get; set; }
		public string EndOfEffectiveFalseSignalSuppressionText { get; set; }
		public string DistanceText { get; set; }
		public string Distance2Text { get; set; }

		#endregion Echo Curve Data

		#region Curves

		public ObservableCollection<CurveDescription> CurveDescriptions { get; private set; }
		public List<EchoArea> EchoAreas { get; private set; }

		/// <summary>
		/// Calls the main overload with bounds of ±10000, so it reports a change only for curves
		/// that reach beyond them.
		/// </summary>
		private bool CreateCurve(ZALVAREN.APP.ServiceInterface.EchoCurve curve, CurveDescription curveDescription)
		{
			double MinDistance = -10000;
			double MaxDistance = 10000;
			return CreateCurve(curve, curveDescription, ref MinDistance, ref MaxDistance);
		}
		/// <summary>
		/// Appends the curve's points to the description; the caller clears them first. The first
		/// point is taken as the lowest distance and the last point as the highest.
		/// </summary>
		private bool CreateCurve(ZALVAREN.APP.ServiceInterface.EchoCurve curve, CurveDescription curveDescription, ref double MinDistance, ref double MaxDistance)
		{
			bool changed = false;
			foreach (var item in curve.Points)
			{
				curveDescription.CurvePoints.Add(new NGraphics.Point
				{
					X = item.Distance,
					Y = item.Amplitude,
				});
			}
			// Curves with fewer than two points add points but never change the bounds.
			if (curve.Points.Length > 1)
			{
				if (MinDistance > curve.Points[0].Distance)
				{
					MinDistance = curve.Points[0].Distance;
					changed = true;
				}
				// One unit of margin is added past the last point. Example: a last distance of
				// 12.3 raises MaxDistance to 13.3 if it was lower.
				int dist = 1;
				if (MaxDistance < curve.Points[curve.Points.Length - 1].Distance + dist)
				{
					MaxDistance = curve.Points[curve.Points.Length - 1].Distance + dist;
					changed = true;
				}
			}
			return changed;
		}
		
		#endregion Curves

		#region Legende

		/// <summary>
		/// Each of these visibility flags raises ViewAreaChanged only on a real change once
		/// initialized.
		/// </summary>
		bool LegendeVisibleValue;
		public bool LegendeVisible
		{
			get { return LegendeVisibleValue; }
			set
			{
				if (LegendeVisibleValue != value)
				{
					LegendeVisibleValue = value;
					if (isInitialized) ViewAreaChanged?.Invoke();
				}
			}
		}

		bool FocusRangeVisibleValue;
		public bool FocusRangeVisible
		{
			get { return FocusRangeVisibleValue; }
			set
			{
				if (FocusRangeVisibleValue != value)
				{
					FocusRangeVisibleValue = value;
					if (isInitialized) ViewAreaChanged?.Invoke();
				}
			}
		}

		/// <summary>
		/// Switches the X bounds between the standard and extended ranges, then resets the zoom.
		/// </summary>
		bool ExtendedRangeVisibleValue;
		public bool ExtendedRangeVisible
		{
			get { return ExtendedRangeVisibleValue; }
			set
			{
				if (ExtendedRangeVisibleValue != value)
				{
					ExtendedRangeVisibleValue = value;
					if (ExtendedRangeVisibleValue)
					{
						MinX = MinXExtendedRange;
						MaxX = MaxXExtendedRange;
					}
					else
					{
						MinX = MinXStandardRange;
						MaxX = MaxXStandardRange;
					}
					// UnZoom also raises ViewAreaChanged when initialized, so listeners receive it
					// twice for one toggle.
					UnZoom();
					if (isInitialized) ViewAreaChanged?.Invoke();
				}
			}
		}

		bool EchoDataVisibleValue;
		public bool EchoDataVisible
		{
			get { return EchoDataVisibleValue; }
			set
			{
				if (EchoDataVisibleValue != value)
				{
					EchoDataVisibleValue = value;
					if (isInitialized) ViewAreaChanged?.Invoke();
				}
			}
		}

		public NGraphics.Rect EchoDataRect { get; set; }

		/// <summary>
		/// Setting null keeps EchoAreaVisibleId, so the last selection is remembered by Id across
		/// updates. The Id defaults to 0, so before any selection an area with Id 0 is selected
		/// automatically.
		/// </summary>
		EchoArea EchoAreaVisibleValue;
		public EchoArea EchoAreaVisible
		{
			get { return EchoAreaVisibleValue; }
			set
			{
				if (EchoAreaVisibleValue != value)
				{
					EchoAreaVisibleValue = value;
					if (EchoAreaVisibleValue != null)
					{
						EchoAreaVisibleId = EchoAreaVisibleValue.Id;
					}
				}
			}
		}
		public int EchoAreaVisibleId { get; private set; }
		public bool NoEchoDataVisible { get; private set; }

		public bool IsDeviceWithInterfaceMeasurement { get; set; }


		/// <summary>
		/// A click strictly inside the shown data box hides it. Any other click selects the nearest
		/// echo area. ViewAreaChanged is raised in both cases, and the method returns whether an
		/// area is now shown.
		/// </summary>
		public bool ShowOrHideEchoDataAtDistance(NGraphics.Point point)
		{
			bool ret = false;
			if (EchoDataVisible && point.X > EchoDataRect.Left && point.X < EchoDataRect.Right && point.Y > EchoDataRect.Top && point.Y < EchoDataRect.Bottom)
			{
				HideEchoData();
			}
			else
			{
				// Converts the pixel X to a distance. Example: X 320, left space 20, OffsetX −100,
				// ZoomScaleXDraw 50 gives (320 − 20 + 100) / 50 = 8.
				var Distance = (point.X - GraphLeftSpace - OffsetX) / ZoomScaleXDraw;
				ret = ShowEchoDataAtDistance(Distance);
			}
			if (isInitialized) ViewAreaChanged?.Invoke();
			return ret;
		}
		/// <summary>
		/// Picks the area whose Distance is closest to the given value; on a tie the earlier area
		/// stays. An empty list leaves the data hidden.
		/// </summary>
		private bool ShowEchoDataAtDistance(double Distance)
		{
			EchoAreaVisible = null;
			if (EchoAreas.Count > 0)
			{
				foreach (var eca in EchoAreas)
				{
					if (EchoAreaVisible == null)
					{
						EchoAreaVisible = eca;
					}
					else if (Math.Abs(EchoAreaVisible.Distance - Distance) > Math.Abs(eca.Distance - Distance))
					{
						EchoAreaVisible = eca;
					}
				}
			}
			// The setter raises ViewAreaChanged on change, before the caller raises it again.
			EchoDataVisible = EchoAreaVisible != null;
			return EchoDataVisible;
		}
		private void HideEchoData()
		{
			EchoAreaVisible = null;
			EchoDataVisible = false;
			// Resets the box to the default Rect so that the next click cannot hit the old box.
			EchoDataRect = new NGraphics.Rect();
		}

		#endregion Legende

		#region Echodaten Anzeige

		public string EchoAreaIdText { get; set; }
		public string EchoAreaDistanceText { get; set; }
		public string EchoAreaAmplitudeText { get; set; }
		public string EchoAreaLengthText { get; set; }
		public string EchoAreaFalseEchoProbabilityText { get; set; }
		public string EchoAreaSignalReliabilityText { get; set; }
		public string EchoAreaMobilityText { get; set; }
		public string EchoAreaDetectionReliabilityText { get; set; }
		public string EchoAreaLevelEchoProbabilityP2Text { get; set; }
		public string EchoAreaLevelEchoProbabilityP3Text { get; set; }
		public string EchoAreaAmplitudeStcText { get; set; }
		public string EchoAreaThreasholdText { get; set; }
		public string NoEchoDataText { get; set; }

		#endregion Echodaten Anzeige

		#region SIL Funkion

		/// <summary>
		/// Replaced only when a P3 diagram carries SIL data.
		/// </summary>
		public SilFunctionTestData SilFunctionTestDataWithMedium { get; private set; }
		public SilFunctionTestData SilFunctionTestDataWithoutMedium { get; private set; }

		public string SilFunctionTestMaxAdjustmentText { get; private set; }

		public string SilFunctionTestWithMediumSuccessText { get; private set; }
		public string SilFunctionTestWithMediumFailedText { get; private set; }

		public string SilFunctionTestWithoutMediumSuccessText { get; private set; }
		public string SilFunctionTestWithoutMediumFailedText { get; private set; }

		#endregion SIL Funkion
		#endregion Achsen

		#region Zoom

		/// <summary>Setzt die Ansicht wieder auf den vollen Bereich zurück</summary>
		public void UnZoom()
		{
			// Fits X and Y to their full ranges. The secondary Y axis and the temporary zoom
			// factors are left unchanged.
			ZoomScaleX = GraphWidth / (MaxX - MinX);
			OffsetX = -ZoomScaleX * MinX;
			ZoomScaleY = GraphHeight / (MaxY - MinY);
			OffsetY = -ZoomScaleY * MinY;

			CalculateMaxZoomScale();
			if (isInitialized) ViewAreaChanged?.Invoke();
		}

		/// <summary>
		/// Scales X so that MinX..xRange fills the width; OffsetX is not changed. The ZoomScaleX
		/// setter keeps the scale at or above the full-range fit, so an xRange beyond MaxX has no
		/// effect. Example: width 500, MinX 0, xRange 5 gives 100.
		/// </summary>
		public void ZoomX(double xRange)
		{
			ZoomScaleX = GraphWidth / (xRange - MinX);
			if (isInitialized) ViewAreaChanged?.Invoke();
		}

		/// <summary>
		/// The maximum zoom shows 0.1 X units across the width, and 5 units for dB or 0.1 otherwise
		/// across the height. Example: width 500 gives 5000 pixels per unit. GraphHeight does not
		/// call this, so maxZoomScaleY follows the height at the last call.
		/// </summary>
		void CalculateMaxZoomScale()
		{
			maxZoomScaleX = (GraphWidth / 0.1);
			if (YUnit == "dB")
				maxZoomScaleY = (GraphHeight / 5);
			else
				maxZoomScaleY = (GraphHeight / 0.1);
		}

		#endregion Zoom
	}
}
