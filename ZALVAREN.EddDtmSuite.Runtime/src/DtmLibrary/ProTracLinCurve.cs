/*
 * Builds what a calibration-curve display needs from the device variables in arg: axis texts,
 * active and deactivated calibration points, a fitted or drawn curve, its axis range and a
 * correlation status. The constructor sets the texts and a default range. LoadCurve must run
 * before the point and curve arrays hold anything, and each call replaces the earlier results.
 * LoadCurve picks the variable set and a regression formula by application type and, for density,
 * by the lin table unit. It splits the points by their active flags, hands the active ones to the
 * formula, then copies the formula's status and graphic range. GetUsedVariables names the
 * variables this depends on.
 */
using System;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class ProTracLinCurve
	{

		/// <summary>
		/// Source of both the variable values and the dictionary texts; it is kept for LoadCurve
		/// and GetUsedVariables.
		/// </summary>
		protected DtmMethodArgument arg;

		protected string TextAxieXValue;

		protected string TextAxieYValue;

		protected string ErrorTextValue;

		protected string WarningTextValue;

		/// <summary>
		/// These axis range defaults are set in AddInit. LoadCurve replaces each min/max pair only
		/// when the formula reports its min below its max.
		/// </summary>
		protected double MinXValue;

		protected double MaxXValue;

		protected double MinYValue;

		protected double MaxYValue;

		protected ProTracLinRegressionFormularBase.CorrelationStatusEnum CorrelationStatusValue;

		/// <summary>
		/// Active points, in calibration order; LoadCurve clears and refills this list.
		/// </summary>
		protected ArrayList LinearizationPointsList = new ArrayList();

		/// <summary>
		/// Points whose active flag was 0; they are kept apart and never passed to the formula.
		/// </summary>
		protected ArrayList DeactivatedLinearizationPointsList = new ArrayList();

		/// <summary>
		/// Curve returned by the formula; it is empty before LoadCurve.
		/// </summary>
		protected ArrayList RegressionCurveValues = new ArrayList();

		public ProTracLinCurve(DtmMethodArgument arg)
		{
			this.arg = arg;
			AddInit(arg);
		}

		/// <summary>
		/// The Y axis label is the unit text for the lin table unit, and the warning and error
		/// texts share the same second line. The status starts at notset, so CorrelationStatusText
		/// is empty until LoadCurve sets a status.
		/// </summary>
		protected void AddInit(DtmMethodArgument arg)
		{
			UnitList unitList = new UnitList(2);
			ProTracFunctions proTracFunctions = new ProTracFunctions();
			int linTableUnit = proTracFunctions.GetLinTableUnit(arg);
			string unit = unitList.Unit(linTableUnit);
			TextAxieXValue = arg.Dictionary.Text("7692");
			TextAxieYValue = unit;
			WarningTextValue = arg.Dictionary.Text("editorA_sId_200") + ":\n" + arg.Dictionary.Text("editorB_sId_345");
			ErrorTextValue = arg.Dictionary.Text("8028") + ":\n" + arg.Dictionary.Text("editorB_sId_345");
			MinXValue = 0.0;
			MaxXValue = 1000.0;
			MinYValue = 0.0;
			MaxYValue = 100.0;
			RegressionCurveValues = new ArrayList();
			LinearizationPointsList = new ArrayList();
			DeactivatedLinearizationPointsList = new ArrayList();
			CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.notset;
		}

		public string TextAxieX
		{
			get
			{
				return TextAxieXValue;
			}
		}

		public string TextAxieY
		{
			get
			{
				return TextAxieYValue;
			}
		}

		public string CorrelationStatusText
		{
			get
			{
				// Only warning and error map to texts; ok and notset give an empty string.
				switch (CorrelationStatus)
				{
				case ProTracLinRegressionFormularBase.CorrelationStatusEnum.warning:
					return WarningTextValue;
				case ProTracLinRegressionFormularBase.CorrelationStatusEnum.error:
					return ErrorTextValue;
				default:
					return "";
				}
			}
		}

		public double MinX
		{
			get
			{
				return MinXValue;
			}
		}

		public double MaxX
		{
			get
			{
				return MaxXValue;
			}
		}

		public double MinY
		{
			get
			{
				return MinYValue;
			}
		}

		public double MaxY
		{
			get
			{
				return MaxYValue;
			}
		}

		public ProTracLinRegressionFormularBase.CorrelationStatusEnum CorrelationStatus
		{
			get
			{
				return CorrelationStatusValue;
			}
		}

		/// <summary>
		/// Returns a new array on each call, so editing the array leaves the list unchanged. The
		/// points in it are the same objects as in the list.
		/// </summary>
		public LinearizationPoint[] LinearizationPoints
		{
			get
			{
				LinearizationPoint[] result = new LinearizationPoint[LinearizationPointsList.Count];
				ArrayList linearizationPointsList = LinearizationPointsList;
				object[] target = result;
				linearizationPointsList.CopyTo(target);
				return result;
			}
		}

		public LinearizationPoint[] DeactivatedLinearizationPoints
		{
			get
			{
				LinearizationPoint[] result = new LinearizationPoint[DeactivatedLinearizationPointsList.Count];
				ArrayList deactivatedLinearizationPointsList = DeactivatedLinearizationPointsList;
				object[] target = result;
				deactivatedLinearizationPointsList.CopyTo(target);
				return result;
			}
		}

		public LinearizationPoint[] RegressionCurve
		{
			get
			{
				LinearizationPoint[] result = new LinearizationPoint[RegressionCurveValues.Count];
				ArrayList regressionCurveValues = RegressionCurveValues;
				object[] target = result;
				regressionCurveValues.CopyTo(target);
				return result;
			}
		}

		/// <summary>
		/// Builds a throwaway instance, which also runs AddInit, only to ask it for the names.
		/// </summary>
		public static string[] GetUsedVariables(DtmMethodArgument arg)
		{
			ProTracLinCurve proTracLinCurve = new ProTracLinCurve(arg);
			return proTracLinCurve.GetUsedVariables();
		}

		/// <summary>
		/// Lists the variable names per application, with ApplicationTypeSel always first. Level
		/// and summationSlave add nothing more, and every other application gets the absorption and
		/// pipe-diameter variables.
		/// </summary>
		public string[] GetUsedVariables()
		{
			ArrayList arrayList = new ArrayList();
			arrayList.Add("ApplicationTypeSel");
			ProTracFunctions proTracFunctions = new ProTracFunctions();
			switch ((ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
			{
			case ProTracFunctions.Applications.weighScale:
			case ProTracFunctions.Applications.weighScaleSumSlave:
				arrayList.Add("WeighCalibrationPointCountRate");
				// The same test that LoadCurve uses chooses between the flow and mass Y arrays.
				if (proTracFunctions.WeighAdjustUnitMassFlow(arg))
				{
					arrayList.Add("WeighCalibrationPointFlow");
				}
				else
				{
					arrayList.Add("WeighCalibrationPointMass");
				}
				arrayList.Add("WeighCalibrationPointActive");
				arrayList.Add("WeighCalibrationPoints");
				arrayList.Add("WeighCalibrationNullRate");
				break;
			case ProTracFunctions.Applications.level:
				break;
			case ProTracFunctions.Applications.summationSlave:
				break;
			default:
				arrayList.Add("AdjDensityAbsCoeff");
				arrayList.Add("SourceTypeSel");
				arrayList.Add("AbsorptionCoeffizientCO60");
				arrayList.Add("AbsorptionCoeffizientCS137");
				arrayList.Add("DensityPipeDiameter");
				arrayList.Add("DensityPipeDiameterUnit");
				break;
			}
			return (string[])arrayList.ToArray(typeof(string));
		}

		public void LoadCurve()
		{
			// Clearing first makes repeated calls replace the earlier points and curve instead of
			// adding to them.
			LinearizationPointsList.Clear();
			DeactivatedLinearizationPointsList.Clear();
			RegressionCurveValues.Clear();
			ProTracFunctions proTracFunctions = new ProTracFunctions();
			UnitList unitList = new UnitList(2);
			int linTableUnit = proTracFunctions.GetLinTableUnit(arg);
			unitList.Unit(linTableUnit);
			ProTracLinRegressionFormularBase proTracLinRegressionFormularBase;
			// These stay NaN when the reads below fail or are skipped, and are then passed to the
			// formula as they are.
			double absorptionCoeff = double.NaN;
			double pipeDiameter = double.NaN;
			double densityCarrier = double.NaN;
			double densityProduct = double.NaN;
			ProTracFunctions.Applications application = (ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray xValues;
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray yValues;
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray activeFlags;
			int pointCount;
			// Level and summationSlave read the level arrays and draw a polyline through the
			// active points. That formula never sets a status.
			if (application == ProTracFunctions.Applications.level || application == ProTracFunctions.Applications.summationSlave)
			{
				xValues = (arg.Variables.GetVariable("LevelCalibrationPointX") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray);
				yValues = (arg.Variables.GetVariable("LevelCalibrationPointY") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray);
				activeFlags = (arg.Variables.GetVariable("LevelCalibrationPointActive") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray);
				pointCount = arg.Variables.GetVariable("LevelCalibrationPoints").ValueInt;
				proTracLinRegressionFormularBase = new ProTracLinRegressionFormularLinear();
			}
			else if (application == ProTracFunctions.Applications.weighScale || application == ProTracFunctions.Applications.weighScaleSumSlave)
			{
				// Weigh scale X values are count rates, and Y is flow or mass by the same test
				// that GetUsedVariables uses.
				xValues = (arg.Variables.GetVariable("WeighCalibrationPointCountRate") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray);
				if (proTracFunctions.WeighAdjustUnitMassFlow(arg))
				{
					yValues = (arg.Variables.GetVariable("WeighCalibrationPointFlow") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray);
				}
				else
				{
					yValues = (arg.Variables.GetVariable("WeighCalibrationPointMass") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray);
				}
				activeFlags = (arg.Variables.GetVariable("WeighCalibrationPointActive") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray);
				pointCount = arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt;
				// The null rate lets the weigh fit pin its curve to 0 at that count rate.
				proTracLinRegressionFormularBase = new ProTracLinRegressionFormularWeightrac(arg.Variables.GetVariable("WeighCalibrationNullRate").ValueDbl);
			}
			else
			{
				// Any exception while reading absorption or diameter is swallowed. A value already
				// read is kept and the other stays NaN.
				try
				{
					// An adjusted coefficient wins whenever its status is not defaultData.
					// Otherwise SourceTypeSel 2 picks the CO60 value, and any other SourceTypeSel
					// value picks the CS137 value.
					if (arg.Variables.GetVariable("AdjDensityAbsCoeff").Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData)
					{
						absorptionCoeff = arg.Variables.GetVariable("AdjDensityAbsCoeff").ValueDbl;
					}
					else
					{
						absorptionCoeff = ((arg.Variables.GetVariable("SourceTypeSel").ValueInt != 2) ? arg.Variables.GetVariable("AbsorptionCoeffizientCS137").ValueDbl : arg.Variables.GetVariable("AbsorptionCoeffizientCO60").ValueDbl);
					}
					if (arg.Variables.GetVariable("DensityPipeDiameter") != null)
					{
						// The diameter is converted from the unit in DensityPipeDiameterUnit to
						// unit code 45 before the formula uses it as thickness.
						pipeDiameter = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityPipeDiameter").ValueDbl, arg.Variables.GetVariable("DensityPipeDiameterUnit").ValueInt, 45);
					}
				}
				catch
				{
				}
				// The lin table unit picks the conversion between density and the displayed unit.
				// Any unlisted code falls back to the plain exponential fit, where Y is the
				// density itself.
				switch (linTableUnit)
				{
				case 101:
					proTracLinRegressionFormularBase = new ProTracLinRegressionFormularDegBrix(pipeDiameter, absorptionCoeff);
					break;
				case 103:
					proTracLinRegressionFormularBase = new ProTracLinRegressionFormularDegBaumeLt(pipeDiameter, absorptionCoeff);
					break;
				case 102:
					proTracLinRegressionFormularBase = new ProTracLinRegressionFormularDegBaumeHt(pipeDiameter, absorptionCoeff);
					break;
				case 105:
					// Carrier and product densities are converted from DensityConcentrationUnit to
					// code 96 here, and to code 93 in case 246.
					densityCarrier = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
					densityProduct = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
					proTracLinRegressionFormularBase = new ProTracLinRegressionFormularPercentSolWt(pipeDiameter, absorptionCoeff, densityCarrier, densityProduct);
					break;
				case 106:
					densityCarrier = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
					densityProduct = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
					proTracLinRegressionFormularBase = new ProTracLinRegressionFormularPercentSolVol(pipeDiameter, absorptionCoeff, densityCarrier, densityProduct);
					break;
				case 104:
					proTracLinRegressionFormularBase = new ProTracLinRegressionFormularApi(pipeDiameter, absorptionCoeff);
					break;
				case 246:
					densityCarrier = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 93);
					densityProduct = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 93);
					proTracLinRegressionFormularBase = new ProTracLinRegressionFormularPpa(pipeDiameter, absorptionCoeff, densityCarrier, densityProduct);
					break;
				case 249:
					densityCarrier = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
					densityProduct = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96);
					proTracLinRegressionFormularBase = new ProTracLinRegressionFormularKga(pipeDiameter, absorptionCoeff, densityCarrier, densityProduct);
					break;
				default:
					proTracLinRegressionFormularBase = new ProTracLinRegressionFormularExponentiell(pipeDiameter, absorptionCoeff);
					break;
				}
				xValues = (arg.Variables.GetVariable("DensityCalibrationPointX") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray);
				yValues = (arg.Variables.GetVariable("DensityCalibrationPointY") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray);
				activeFlags = (arg.Variables.GetVariable("DensityCalibrationPointActive") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray);
				pointCount = arg.Variables.GetVariable("DensityCalibrationPoints").ValueInt;
			}
			// Points and curve are built only when the runtime type names of both arrays end in
			// InstanceVariableArray. Otherwise the lists stay empty and the status keeps its
			// previous value.
			if (yValues.GetType().ToString().EndsWith("InstanceVariableArray") && xValues.GetType().ToString().EndsWith("InstanceVariableArray"))
			{
				bool hasActiveFlags = false;
				// Without an active-flag array, every point counts as active.
				if (activeFlags != null && activeFlags.GetType().ToString().EndsWith("InstanceVariableArray"))
				{
					hasActiveFlags = true;
				}
				// pointCount comes from its own variable and indexes all three arrays, so it must
				// not exceed their lengths.
				for (int i = 0; i < pointCount; i++)
				{
					bool isActive = true;
					// A flag of 0 deactivates the point; any other value leaves it active.
					if (hasActiveFlags && activeFlags.Variables[i].ValueInt == 0)
					{
						isActive = false;
					}
					if (isActive)
					{
						LinearizationPointsList.Add(new LinearizationPoint(xValues.Variables[i].ValueDbl, yValues.Variables[i].ValueDbl));
					}
					else
					{
						DeactivatedLinearizationPointsList.Add(new LinearizationPoint(xValues.Variables[i].ValueDbl, yValues.Variables[i].ValueDbl, false));
					}
				}
				// The formula widens its own Min/Max while fitting, so the status and range must
				// be read after this call.
				RegressionCurveValues.AddRange(proTracLinRegressionFormularBase.GetRegressionCurve(LinearizationPoints));
				CorrelationStatusValue = proTracLinRegressionFormularBase.CorrelationStatus;
			}
			// With no active points the formula range stays 0 to 0, so min is not below max. The
			// default 0 to 1000, or the range from the previous LoadCurve, is then kept.
			if (proTracLinRegressionFormularBase.MinXGraphic < proTracLinRegressionFormularBase.MaxXGraphic)
			{
				MinXValue = proTracLinRegressionFormularBase.MinXGraphic;
				MaxXValue = proTracLinRegressionFormularBase.MaxXGraphic;
			}
			if (proTracLinRegressionFormularBase.MinYGraphic < proTracLinRegressionFormularBase.MaxYGraphic)
			{
				MinYValue = proTracLinRegressionFormularBase.MinYGraphic;
				MaxYValue = proTracLinRegressionFormularBase.MaxYGraphic;
			}
		}
	}
}
