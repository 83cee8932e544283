using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The tank table page of a device of the P3 platform, as its MET-V2 sibling: the gauge table
    /// (LinAssist_Gauge_TableP3) edits the device's lin table in the units of its adjustment and
    /// scaling and writes it with the scaling and adjustment it gives; any other tank table is
    /// kept in the assistant's LinAssist_TabVolume_01. The device's value is not read cyclically.
    /// </summary>
    class LinAssistentTankTableViewModelP3 : LinAssistentTankTableViewModelBase
    {
        int lengthFormat;
        int scalingFormat;
        double emptyDistOrHeight;
        float scaleMax;
        float adjustMax;
        float adjustMin;
        int scalingUnit;
        int adjustUnit;
        LinTabManagerPlicsLightBase ltm;

        protected int pageBlockNo = 0;

        public LinAssistentTankTableViewModelP3(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            PageId = navigationItem.Id;
            SetHeaderAndPageName();

            this.pageBlockNo = navigationItem.BlockNo;
            var args = dm.CreateDtmMethodArgument(this.pageBlockNo);
            var ul = new UnitList(args.Context.TypeData.UnitTableSelection);
            bool pressure = P3Functions.IsBar(args.Context.DeviceTypeId);
            // The units, scaling and adjustment of the device, as the assistant's other P3 pages take them.
            if (P3Functions.IsPulsP3(args.Context.DeviceTypeId))
                DtmMethodsBase.InitLinTabManagerV2PulsP3(args, ref emptyDistOrHeight, ref ltm, ref scaleMax, ref adjustMax, ref adjustMin, ref scalingUnit, ref scalingFormat, ref adjustUnit);
            else
                DtmMethodsBase.InitLinTabManagerV2(args, ref emptyDistOrHeight, ref ltm, ref scaleMax, ref adjustMax, ref adjustMin, ref scalingUnit, ref scalingFormat, ref adjustUnit);
            args.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = adjustUnit;
            args.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = pressure ? 0 : 1;
            lengthUnit = ul.Unit(adjustUnit);
            volumeUnit = ul.Unit(scalingUnit);
            lengthFormat = 3;

            if (!isGaugeTable)
            {
                ltm = pressure ? (LinTabManagerPlicsLightBase)new LinTabManagerPlicsLightForPressureMeasurement() : new LinTabManagerPlicsLightForDistanceMeasurement();
                // The stored table is a flat list "x;y;x;y;..."; the largest height is its maximum.
                var baseValueArr = args.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr.Split(';');
                if (baseValueArr.Length >= 2)
                {
                    var xVals = new List<float>();
                    var yVals = new List<float>();
                    for (int i = 0; i < baseValueArr.Length / 2; i++)
                    {
                        xVals.Add(DtmMethodsBase.FloatParse(baseValueArr[i * 2]));
                        yVals.Add(DtmMethodsBase.FloatParse(baseValueArr[i * 2 + 1]));
                    }
                    ltm.CreateNewTable(Math.Max(0f, xVals.Max()), xVals.ToArray(), yVals.ToArray());
                }
            }
        }

        protected override void DeletePoint()
        {
            ltm.DeleteTablePoint(editPointNo);
            CreateTableData(dm.CreateDtmMethodArgument(this.pageBlockNo));
        }

        /// <summary>
        /// Changes the point in edit in place, or adds a point when none is in edit.
        /// </summary>
        protected override void DoChangeAction(float h, float v)
        {
            if (editPointNo >= 0)
            {
                ltm.ChangeScaledTablePointHeight(h, editPointNo);
                ltm.ChangeScaledTablePointVolume(v, editPointNo);
            }
            else
            {
                ltm.AddScaledTablePoint(h, v);
            }
            CreateTableData(dm.CreateDtmMethodArgument(this.pageBlockNo));
        }

        protected override void CreateTableData(DtmMethodArgument arg)
        {
            CreateTableData(this.ltm, lengthFormat, scalingFormat);
        }

        /// <summary>
        /// Takes the table over when the page is left: a gauge table goes into the device's lin
        /// table (LinTabX, LinTabY), its largest value into the scaling, its heights into the
        /// adjustment (0 % and 100 %) and, on a pressure sensor, its top into the vessel height. A
        /// table of fewer than two points, or of two whose second has no volume, is refused.
        /// </summary>
        protected override bool OnValidatePage()
        {
            if (ltm.ScaledTable.Pts.Count < 2 || ltm.ScaledTable.Pts.Count == 2 && ltm.ScaledTable.Pts[1].Y <= 0)
            {
                return false;
            }

            DtmMethodArgument arg = dm.CreateDtmMethodArgument(this.pageBlockNo);
            P3Functions p3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace);

            if (this.isGaugeTable)
            {
                // The lin table is in percent of the vessel height (from its bottom), as its lin table
                // page shows it, a PULS's in percent of the adjustment; a pressure sensor's table's top
                // point is the vessel's top.
                var pressure = ltm as LinTabManagerPlicsLightForPressureMeasurement;
                float vesselHeight = pressure != null ? ltm.ScaledTable.Pts.Max(p => p.X)
                    : P3Functions.IsPulsP3(arg.Context.DeviceTypeId) ? 0f : (float)arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
                if (pressure != null)
                {
                    SetChanged(arg, "LinarizationCurve_VesselHeight", vesselHeight);
                }
                WriteLinTabToInstanceData(arg, ltm, vesselHeight);
                SetChanged(arg, p3.GetParNameMaxScale(arg), ltm.Scale100);
                SetChanged(arg, p3.GetParNameScalingUnit(arg), scalingUnit);
                var distance = ltm as LinTabManagerPlicsLightForDistanceMeasurement;
                SetChanged(arg, p3.GetParNameMaxPhysicalValue(), distance != null ? distance.AdjDist100 : pressure.AdjHeight100);
                SetChanged(arg, p3.GetParNameMinPhysicalValue(), distance != null ? distance.AdjDist0 : pressure.AdjHeight0);
                // The adjustment now stands for 0 % and 100 %.
                SetChanged(arg, p3.GetParNameMaxPercentValue(), 100);
                SetChanged(arg, p3.GetParNameMinPercentValue(), 0);
            }
            else
            {
                arg.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr = string.Join(";", ltm.ScaledTable.Pts.Select(p => p.X.ToString() + ";" + p.Y.ToString()));
            }

            arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = adjustUnit;
            var maxX = ltm.ScaledTable.Pts.Max(p => p.X);
            // The stored empty distance is only ever raised, to the largest height of the table.
            if (arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl < maxX)
            {
                arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = maxX;
            }
            return true;
        }

        private static void SetChanged(DtmMethodArgument arg, string name, double value)
        {
            InstanceVariable variable = arg.Variables.GetVariable(name);
            variable.ValueDbl = value;
            variable.SetOfflineChanged();
        }

        /// <summary>
        /// Puts the percent table into LinTabX and LinTabY, 33 points, the ones past the table at
        /// 100 %, and marks both changed. With a vessel height, LinTabX is the height in percent of it.
        /// </summary>
        internal static void WriteLinTabToInstanceData(DtmMethodArgument arg, LinTabManagerPlicsLightBase ltm, float vesselHeight)
        {
            var baseArrayX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            var baseArrayY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
            for (int i = 0; i <= 32; i++)
            {
                bool inTable = i < ltm.PercentTable.Pts.Count;
                baseArrayX.Variables[i].ValueDbl = !inTable ? 100 : vesselHeight > 0 ? ltm.ScaledTable.Pts[i].X / vesselHeight * 100 : ltm.PercentTable.Pts[i].X;
                baseArrayY.Variables[i].ValueDbl = inTable ? ltm.PercentTable.Pts[i].Y : 100;
            }
            baseArrayX.SetOfflineChanged();
            baseArrayY.SetOfflineChanged();
        }
    }
}
