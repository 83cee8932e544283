/*
 * Drives a linearization-table assistant page for one function block of a MET-V2 device. The
 * constructor reads the block's variables to fix units, number formats and whether the sensor
 * measures distance or pressure. It then builds the table manager `ltm` in one of two ways: from
 * the device through `InitLinTabManagerV2Met` in gauge-table mode, which also turns on cyclic
 * sensor reads, or otherwise from a semicolon-separated string kept in an assistant variable.
 * Point edits change `ltm` and then rebuild the shown table through `CreateTableData`.
 * `OnValidatePage` writes the table back, either into LT block arrays and FB scaling and
 * adjustment variables, or as the same string format the constructor parses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using JalvaVio.App.View.Core;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Page view model that keeps all table points in `ltm` and forwards the page's edit,
    /// cyclic-read and validation hooks to it.
    /// </summary>
    class LinAssistentTankTableViewModelMetV2 : LinAssistentTankTableViewModelBase
    {
        /// <summary>
        /// The length and scaling formats are passed to `DocumentationUtil.FormattedValue` and to
        /// the base `CreateTableData` when values are shown.
        /// </summary>
        int lengthFormat;
        int scalingFormat;
        /// <summary>
        /// `emptyDistOrHeight`, `scaleMax`, `adjustMax` and `adjustMin` are set only through the
        /// ref call to `InitLinTabManagerV2Met` in gauge-table mode.
        /// </summary>
        double emptyDistOrHeight;
        float scaleMax;
        float adjustMax;
        float adjustMin;
        /// <summary>
        /// `scalingUnit` and `adjustUnit` are unit codes resolved through `UnitList`; `adjustUnit`
        /// is also sent as a byte with each cyclic sensor read, and `scalingUnit` is written back
        /// to `FbScalingUnitSel` on validation.
        /// </summary>
        int scalingUnit;
        int adjustUnit;
        /// <summary>Kurventabellenmanager für das MET-V2 gemäß 8e.</summary>
        LinTabManagerPlicsLightBase ltm;

        /// <summary>
        /// Label text prefixed to every `SensorValue` string, whether a value or dashes follow.
        /// </summary>
        string sensorValueLabel;

        /// <summary>Sensorwert.</summary>
        public string SensorValue { get; set; }

        /// <summary>
        /// Block number of this page; each `DtmMethodArgument` is created for it, so the FB
        /// variables resolve in the right block.
        /// </summary>
        protected int pageBlockNo = 0;

        /// <summary>
        /// Erstellt eine neue instanz dieser Klasse
        /// </summary>
        /// <param name="deviceDataModel">Gerätedatenmodell</param>
        /// <param name="navigationItem">Page Info</param>
        public LinAssistentTankTableViewModelMetV2(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            PageId = navigationItem.Id;
            SetHeaderAndPageName();

            // Stored before the first argument is created, because that argument and all later
            // ones depend on it.
            this.pageBlockNo = navigationItem.BlockNo;
            var args = dm.CreateDtmMethodArgument(this.pageBlockNo);
            // The unit group is forced to Flow for flow tables and to Level otherwise, as an
            // offline value that is only written when it differs from the current one.
            if (flowTable)
            {
                if (args.Variables.GetVariable("FbScalingUnitGroupSel", "FB", this.pageBlockNo).ValueInt != (int)UnitGroup.Flow)
                    args.Variables.GetVariable("FbScalingUnitGroupSel", "FB", this.pageBlockNo).SetOfflineValue((int)UnitGroup.Flow);
            }
            else
            {
                if (args.Variables.GetVariable("FbScalingUnitGroupSel", "FB", this.pageBlockNo).ValueInt != (int)UnitGroup.Level)
                    args.Variables.GetVariable("FbScalingUnitGroupSel", "FB", this.pageBlockNo).SetOfflineValue((int)UnitGroup.Level);
            }

            this.sensorValueLabel = dm.Dictionary.Text("Stefan_sId_150901_163810");

            // `UnitList` turns a unit code into the unit text shown next to values.
            var ul = new UnitList(args.Context.TypeData.UnitTableSelection);
            // Copies the block's length unit selection into the assistant's adjust-unit variable.
            args.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = args.Variables.GetVariable("FbUnitSel", "FB", args.BlockNo).ValueInt;
            lengthUnit = ul.Unit(args.Variables.GetVariable("FbUnitSel", "FB", args.BlockNo).ValueInt); // length
            volumeUnit = ul.Unit(args.Variables.GetVariable("FbScalingUnitSel", "FB", args.BlockNo).ValueInt); // volume or flow rate or current value
            lengthFormat = args.Variables.GetVariable("FbAdjustFormat", "FB", args.BlockNo).ValueInt;
            scalingFormat = args.Variables.GetVariable("FbScalingFormat", "FB", args.BlockNo).ValueInt;
            MetV2Functions f = DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace) as MetV2Functions;
            // Sensor types 1 and 2 count as non-distance measurement, and every other type as
            // distance; the same split at the manager choice below picks the pressure or the
            // distance manager.
            switch (args.Variables.GetVariable("FbSensorType", "FB", args.BlockNo).ValueInt)
            {
                case 1:
                case 2:
                    args.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = 0;
                    break;
                default:
                    args.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = 1;
                    break;
            }
            if (isGaugeTable)
            {
                // The ref parameters are filled from the device, so the units derived from
                // `adjustUnit` and `scalingUnit` replace those read just above; `scalingFormat`
                // also comes from this call, and `lengthFormat` is read again from the block.
                DtmMethodsBase.InitLinTabManagerV2Met(args, ref emptyDistOrHeight, ref ltm, ref scaleMax, ref adjustMax, ref adjustMin, ref scalingUnit, ref scalingFormat, ref adjustUnit);
                lengthUnit = ul.Unit(adjustUnit);
                volumeUnit = ul.Unit(scalingUnit);
                lengthFormat = args.Variables.GetVariable("FbAdjustFormat", "FB", args.BlockNo).ValueInt;
                // Enables periodic calls of `ExecuteCyclicCommunication` so the live sensor value
                // is shown.
                CyclicCommunication = true;
            }
            else
            {
                if (args.Variables.GetVariable("FbSensorType", "FB", args.BlockNo).ValueInt == 1 || args.Variables.GetVariable("FbSensorType", "FB", args.BlockNo).ValueInt == 2)
                {
                    ltm = new LinTabManagerPlicsLightForPressureMeasurement();
                }
                else
                {
                    ltm = new LinTabManagerPlicsLightForDistanceMeasurement();
                }
                string tabVolume;
                // MET 8xx devices keep one table string per block, named with a two-digit suffix
                // (block 3 gives `LinAssist_TabVolume_03`); other devices always use the `_01`
                // variable.
                if (f.IsMet8xx(args))
                    tabVolume = args.Variables.GetVariable("LinAssist_TabVolume_" + args.BlockNo.ToString("00")).ValueStr;
                else
                    tabVolume = args.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr;
                // An empty string leaves the newly created manager without a table.
                if (tabVolume != "")
                {
                    // The string holds alternating x;y values, and a trailing odd value is
                    // dropped; for example "0;0;2.5;100;5" splits into 5 parts, giving cnt 2,
                    // points (0,0) and (2.5,100), and maxVal 2.5.
                    var baseValueArr = tabVolume.Split(';');
                    int cnt = baseValueArr.Length / 2;
                    var xVals = new List<float>();
                    var yVals = new List<float>();
                    // `maxVal` starts at 0, so if every x is negative the largest x passed on is
                    // 0.
                    float maxVal = 0f;
                    if (baseValueArr.Length >= 2)
                    {
                        for (int i = 0; i < cnt; i++)
                        {
                            float vx = DtmMethodsBase.FloatParse(baseValueArr[i * 2]);
                            xVals.Add(vx);
                            yVals.Add(DtmMethodsBase.FloatParse(baseValueArr[i * 2 + 1]));
                            if (vx > maxVal)
                                maxVal = vx;
                        }
                        ltm.CreateNewTable(maxVal, xVals.ToArray(), yVals.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Löscht den aktuellen Punkt
        /// </summary>
        protected override void DeletePoint()
        {
            MetV2Functions f = DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace) as MetV2Functions;
            var arg = dm.CreateDtmMethodArgument(this.pageBlockNo);
            // `editPointNo` from the base class selects the point; the shown data is rebuilt
            // afterwards so the view matches `ltm`.
            ltm.DeleteTablePoint(editPointNo);
            CreateTableData(arg);
        }

        /// <summary>
        /// Führt die gewünschte Änderung der Kurve durch 
        /// </summary>
        /// <param name="h">Messwert</param>
        /// <param name="v">Volumen</param>
        protected override void DoChangeAction(float h, float v)
        {
            var arg = dm.CreateDtmMethodArgument(this.pageBlockNo);
            MetV2Functions f = DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace) as MetV2Functions;
            // A non-negative `editPointNo` edits that point's height and volume in place; a
            // negative one appends the values as a new scaled point.
            if (editPointNo >= 0)
            {
                ltm.ChangeScaledTablePointHeight(h, editPointNo);
                ltm.ChangeScaledTablePointVolume(v, editPointNo);
            }
            else
            {
                ltm.AddScaledTablePoint(h, v);
            }
            CreateTableData(arg);
        }

        /// <summary>
        /// Erstellt die Kurvendaten
        /// </summary>
        /// <param name="arg">Dtm-Argument</param>
        protected override void CreateTableData(DtmMethodArgument arg)
        {
            // Rebinds the argument to this page's block, then delegates to the base overload with
            // the current manager and formats.
            arg.BlockNo = this.pageBlockNo;
            var ul = new UnitList(dm.Context.TypeData.UnitTableSelection);
            MetV2Functions f = DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace) as MetV2Functions;
            CreateTableData(this.ltm, lengthFormat, scalingFormat);
        }


        /// <summary>
        /// Führt den zyklischen Kommunikationszyklus aus.
        /// </summary>
        /// <param name="cancel">Abbruchtoken.</param>
        protected override bool ExecuteCyclicCommunication(CancellationTokenSource cancel)
        {
            // Nothing is read when the device is disconnected or the read was cancelled, but the
            // connection state is still returned.
            if (DeviceDataModel.DeviceModel.IsConnected && !cancel.IsCancellationRequested)
            {
                // Item1 is the sensor value and Item2 a status code; the block number and adjust
                // unit are narrowed to bytes for the request.
                Tuple<float, int> valueReadResult = this.dm.VvoCommunication.ReadMetV2FbSensorValue(dm.Context, this.dm.DevData, cancel.Token, (byte)this.pageBlockNo, (byte)adjustUnit); // sensor value

                if (valueReadResult.Item2 == 0 || valueReadResult.Item2 == 30)
                {   // 0: success, 30: configuration changed

                    float tempSensorValue = valueReadResult.Item1;

                    LinTabManagerPlicsLightForDistanceMeasurement ltmx = ltm as LinTabManagerPlicsLightForDistanceMeasurement;
                    if (ltmx != null)
                    {
                        // With a distance manager, the reading is turned into a filling height by
                        // subtracting it from `MaxDistance`; for example, a maximum of 10 and a
                        // reading of 3 show 7.
                        tempSensorValue = ltmx.MaxDistance - tempSensorValue;
                    }

                    ActualSensorValue = DocumentationUtil.FormattedValue(tempSensorValue, lengthFormat);
                    SensorValue = sensorValueLabel + ": " + ActualSensorValue + " " + lengthUnit;
                }
                else
                {
                    // Any other status shows dashes, while `ActualSensorValue` keeps its previous
                    // value.
                    SensorValue = sensorValueLabel + ": ---";
                }
                // The property-changed notification is posted to the main thread so bound views
                // update there.
                ThreadHelper.BeginInvokeOnMainThread(() => { base.SendPropertyChanged("SensorValue"); });
            }
            return dm.IsConnected;
        }

        /// <summary>
        /// Prüft beim Verlassen der Seite die Richtigkeit der Eingaben
        /// </summary>
        /// <returns>true wenn ok</returns>
        protected override bool OnValidatePage()
        {
            // Because && binds tighter than ||, validation fails with fewer than two points, or
            // with exactly two points whose second Y is zero or less; for example, points (0,0)
            // and (5,0) are rejected.
            if (ltm.ScaledTable.Pts.Count < 2 || ltm.ScaledTable.Pts.Count == 2 && ltm.ScaledTable.Pts[1].Y <= 0)
            {
                return false;
            }

            MetV2Functions f = DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace) as MetV2Functions;
            DtmMethodArgument arg = dm.CreateDtmMethodArgument(this.pageBlockNo);

            if (this.isGaugeTable) //----------------------------------------------------------------------
            {

                // The LT block number is the FB block number plus 127, so block 1 writes to LT
                // block 128.
                int iLinTabBlockNo = 127 + arg.BlockNo;
                WriteLinTabToInstanceData(arg, iLinTabBlockNo, ltm);
                // Scaling runs from 0 to the manager's `Scale100` in the scaling unit taken from
                // the device.
                arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl = ltm.Scale100;
                arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueDbl = 0;
                arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueDbl = (int)UnitGroup.Level;
                arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt = scalingUnit;
                // The physical adjustment endpoints come from the manager's subtype: distances for
                // the distance manager, and heights otherwise, where the manager is cast to the
                // pressure type.
                if(ltm is LinTabManagerPlicsLightForDistanceMeasurement)
                {
                    arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = ((LinTabManagerPlicsLightForDistanceMeasurement)ltm).AdjDist100;
                    arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl = ((LinTabManagerPlicsLightForDistanceMeasurement)ltm).AdjDist0;
                }
                else
                {
                    arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = ((LinTabManagerPlicsLightForPressureMeasurement)ltm).AdjHeight100;
                    arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl = ((LinTabManagerPlicsLightForPressureMeasurement)ltm).AdjHeight0;
                }
                // Each variable written above is marked as changed offline.
                arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).SetOfflineChanged();
            }
            else
            {
                // Serializes the scaled points back into the x;y;x;y form that the constructor
                // parses, with no separator before the first pair.
                string tabVolume = "";
                for (int i = 0; i < ltm.ScaledTable.Pts.Count; i++)
                {
                    if (tabVolume == "")
                        tabVolume = tabVolume + ltm.ScaledTable.Pts[i].X.ToString() + ";" + ltm.ScaledTable.Pts[i].Y.ToString();
                    else
                        tabVolume = tabVolume + ";" + ltm.ScaledTable.Pts[i].X.ToString() + ";" + ltm.ScaledTable.Pts[i].Y.ToString();
                }
                if (f.IsMet8xx(arg))
                    arg.Variables.GetVariable("LinAssist_TabVolume_" + arg.BlockNo.ToString("00")).ValueStr = tabVolume;
                else
                    arg.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr = tabVolume;
            }

            arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt; // remeber unit
            // With more than one point, the stored empty distance is raised to the largest x but
            // never lowered; for example, a stored 4 and a largest x of 6 store 6, while a stored
            // 8 stays 8.
            if(ltm.ScaledTable.Pts.Count > 1)
            {
                var maxX = ltm.ScaledTable.Pts.Max(p => p.X);
                if(arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl < maxX)
                {
                    arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = maxX;
                }
            }
            return true;
        }

        /// <summary>
        /// Schreibt die Linearisierung in die Variablen
        /// </summary>
        /// <param name="arg">dtm-Argument</param>
        /// <param name="iLinTabBlockNo">Die LinTab Blocknummer</param>
        /// <param name="ltm">The LinTabManager</param>
        public static void WriteLinTabToInstanceData(DtmMethodArgument arg, int iLinTabBlockNo, LinTabManagerPlicsLightBase ltm)
        {
            // Both LT variables are cast to `InstanceVariableArray` so their elements can be set
            // one by one.
            var baseArrayX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX", "LT", iLinTabBlockNo);
            var baseArrayY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY", "LT", iLinTabBlockNo);
            // Exactly 33 entries (indices 0 to 32) are written. Entries past the end of the
            // percent table are padded with 100/100, and percent points beyond index 32 are not
            // written.
            for (int i = 0; i <= 32; i++)
            {
                if (i < ltm.PercentTable.Pts.Count)
                {
                    baseArrayX.Variables[i].ValueDbl = ltm.PercentTable.Pts[i].X;
                    baseArrayY.Variables[i].ValueDbl = ltm.PercentTable.Pts[i].Y;
                }
                else
                {
                    baseArrayX.Variables[i].ValueDbl = 100;
                    baseArrayY.Variables[i].ValueDbl = 100;
                }
            }
            // Marks both arrays as changed offline after all elements are set.
            arg.Variables.GetVariable("LinTabX", "LT", iLinTabBlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("LinTabY", "LT", iLinTabBlockNo).SetOfflineChanged();
        }

    }

}
