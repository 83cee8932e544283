/*
 * Builds linearization rows from device variables or a point list and serves them as formatted
 * string rows to a grid, and as items to a chart. Each Fill method reads its source, computes raw,
 * displayed and physical values for each point, and replaces the whole item array. The FMCW and
 * bar variants let a manager object compute the displayed values. In View mode they also insert
 * interpolated rows where the displayed percent crosses 0 % or 100 %. The Fill methods set the
 * format strings and, in two cases, the empty flag, which Count, GetItem and GetDataRow then read.
 */
using System.Collections.Generic;

using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Xamarin.Forms;
using System.Linq;
using System;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Serves linearization rows to a grid and chart. Each Fill method replaces the whole table, so
    /// the last one called decides what Count and GetDataRow return.
    /// </summary>
    public class SensorLinTable : IGridTableDataServer
    {
        /// <summary>
        /// Fixed at construction. It picks the column layout in GetDataRow, and in the FMCW and bar
        /// fills it decides whether crossing rows are inserted and out-of-range rows are flagged.
        /// </summary>
        private Mode mode;
        /// <summary>
        /// Null until the first Fill call. Each Fill assigns a new array, so items from earlier
        /// fills are dropped.
        /// </summary>
        private SensorLinTableItem[] table;
        /// <summary>
        /// Only FillTableFmcwFlex and FillTableBar assign this. The other Fill methods leave
        /// whatever value a previous call produced.
        /// </summary>
        private bool isEmptyTable;

        /// <summary>
        /// These are .NET custom numeric format strings. FillTablePulsP3, FillTableFmcwFlex and
        /// FillTableBar overwrite them from the device's decimal counts, while the P2, Met and
        /// bearing fills keep the current values.
        /// </summary>
        public string LengthFormat { get; set; }
        public string VolumeFormat { get; set; }
        public string LengthUnit { get; set; }
        public bool IsEmptyTable
        {
            get { return isEmptyTable; }
        }

        /// <summary>
        /// GetDataRow checks TankTable mode first, so this flag only changes the columns in View
        /// mode.
        /// </summary>
        public bool IsP2 { get; set; }
        public enum Mode
        {
            View,
            TankTable
        }
        /// <summary>
        /// Both formats start at two decimals until a Fill method sets them, and LengthUnit stays
        /// null unless a caller sets it.
        /// </summary>
        public SensorLinTable(Mode mode)
        {
            this.mode = mode;
            LengthFormat = "0.00";
            VolumeFormat = "0.00";
        }

        /// <summary>
        /// This is 0 before any Fill call, so it can be used to guard GetDataRow and GetItem.
        /// </summary>
        public int Count
        {
            get { return table == null ? 0 : table.Length; }
        }

        /// <summary>
        /// A negative index passes the bound check and throws from the array access, because the
        /// method only tests the upper bound.
        /// </summary>
        internal SensorLinTableItem GetItem(int index)
        {
            // Unlike GetDataRow, this has no null check on table, so it must not be called before
            // a Fill method.
            if (index < table.Length)
                return table[index];
            return null;
        }

        /// <summary>
        /// The row has two or four strings depending on mode and IsP2, so the grid's column count
        /// must match the same settings. As in GetItem, a negative rowNo throws instead of
        /// returning null.
        /// </summary>
        public string[] GetDataRow(int rowNo)
        {
            if (table != null && rowNo < table.Length)
            {
                // TankTable mode shows only two physical columns. View mode shows two percent
                // columns for P2, and four columns otherwise.
                if (mode == Mode.TankTable)
                    return
                        new string[]{
                    table[rowNo].HPhysical.ToString(LengthFormat),
                    table[rowNo].VPhysical.ToString(VolumeFormat)
                        };

                // The percent columns always use a fixed three-decimal format, whatever
                // LengthFormat and VolumeFormat hold.
                if (IsP2)
                {
                    return
                            new string[]{
                        table[rowNo].AdjustPc.ToString("0.000"),
                        table[rowNo].AdjustLinPc.ToString("0.000"),

                            };
                }
                else {
                    return
                        new string[]{
                    table[rowNo].AdjustHeight.ToString(LengthFormat),
                    table[rowNo].AdjustPc.ToString("0.000"),
                    table[rowNo].AdjustLinPc.ToString("0.000"),
                    table[rowNo].AdjustScaled.ToString(VolumeFormat)
                        };
                }

            }
            else
            {
                // Returns null past the end or before any Fill call, so callers must handle a
                // missing row.
                return null;
            }
        }

        /// <summary>
        /// Builds rows straight from LinTabX/LinTabY and the adjustment and scaling variables, with
        /// no manager object. HPhysical and VPhysical are left at 0, so TankTable mode shows zeros
        /// for this source.
        /// </summary>
        internal void FillTablePulsP3(DeviceDataModel dm)
        {
            InstanceVariables devData = dm.DevData;
            // The result is cast to P3Functions, so a function set of any other type makes the
            // cast throw InvalidCastException.
            P3Functions dtm = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace);
            DtmMethodArgument arg = dm.CreateDtmMethodArgument();
            double adjMinPhys = 0, adjMaxPhys = 100;
            // The normalized minimum and maximum come back through the two ref arguments. The
            // initial 0 and 100 are only what those variables hold before the call.
            DtmMethodsBase.NormalizePhysAdjTo100Percent(devData.GetVariable("AdjustMinPhysical").ValueDbl, devData.GetVariable("AdjustMaxPhysical").ValueDbl,
                devData.GetVariable("AdjustMinPercent").ValueDbl, devData.GetVariable("AdjustMaxPercent").ValueDbl, ref adjMinPhys, ref adjMaxPhys);
            // This is min minus max, so it is negative when max > min, and AdjustHeight then falls
            // as pc rises. Example: min 0, max 10 gives -10, so 50 % maps to -5.
            double adjustmentRange = adjMinPhys - adjMaxPhys;
            //scaled range
            float minScaled = (float)(devData.GetVariable(dtm.GetParNameMinScale(arg)).ValueDbl);
            float maxScaled = (float)(devData.GetVariable(dtm.GetParNameMaxScale(arg)).ValueDbl); ;
            // Example: minScaled 0 and maxScaled 500 give a range of 500, so a linearized 40 %
            // becomes 40/100*500+0 = 200 in AdjustScaled.
            float scaledRange = maxScaled - minScaled;
            int volUnit = devData.GetVariable(dtm.GetParNameScalingUnit(arg)).ValueInt;
            int volFormat = devData.GetVariable(dtm.GetParNameScalingFormat(arg)).ValueInt;
            // The format has one zero per decimal place. A count of 2 gives "0.00", and 0 gives
            // "0.", which prints no decimals.
            VolumeFormat = "0." + new string('0', volFormat);
            LengthFormat = "0." + new string('0', dtm.FormatInfoDeviceUnit(arg));

            List<SensorLinTableItem> tableList = new List<SensorLinTableItem>();

            //display percent
            InstanceVariableArray xArray = (InstanceVariableArray)devData.GetVariable("LinTabX");
            InstanceVariableArray yArray = (InstanceVariableArray)devData.GetVariable("LinTabY");

            // The loop is bounded by the X array only, so the Y array must have at least as many
            // entries up to the point where it stops.
            for (int i = 0; i < xArray.Variables.Count; i++)
            {
                float pc = (float)xArray.Variables[i].ValueDbl;
                float linPc = (float)yArray.Variables[i].ValueDbl;
                tableList.Add(
                          new SensorLinTableItem()
                          {
                              HPercent = pc,
                              VPercent = linPc,
                              AdjustHeight = pc / 100f * adjustmentRange,
                              AdjustLinPc = linPc,
                              AdjustPc = pc,
                              AdjustScaled = linPc / 100f * scaledRange + minScaled,
                              IsVisibleInChart = true,
                              IsBlankOutRange = false
                          }
                      );
                // Rows after the first X of 100 % or more are ignored, so the table ends at the
                // 100 % point and includes it.
                if (pc >= 100) break;
            }

            this.table = tableList.ToArray();


        }

        internal void FillTableFmcwFlex(DeviceDataModel dm)
        {
            // InitLinTabManager fills this manager from the device. It then provides the percent
            // and scaled point tables, the scaling decimal count and the functions that map a raw
            // percent to displayed values.
            LinTabManager ltm = new LinTabManager();
            InstanceVariables devData = dm.DevData;
            P3Functions dtm = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace);
            DtmMethodArgument arg = dm.CreateDtmMethodArgument();
            dtm.InitLinTabManager(arg, ltm);
            VolumeFormat = "0." + new string('0', ltm.ScalingFormat);
            LengthFormat = "0." + new string('0', dtm.FormatInfoDeviceUnit(arg));

            List<SensorLinTableItem> tableList = new List<SensorLinTableItem>();

            // MinValue marks "no previous point", so the crossing checks cannot fire on the first
            // point. The checks also skip a previous displayed value of MaxValue.
            float adjustedPercentLast = float.MinValue;
            float pcLast = float.MinValue;
            // Crossing values are compared as two-decimal text, so a point within rounding of 0.00
            // or 100.00 counts as already on the boundary.
            string strCheckPercent = "0.00";
            // Emptiness is judged from the scaled table, not the percent table that drives the
            // loop.
            isEmptyTable = CheckIsEmptyTable(ltm.ScaledTable.Pts);

            // The same index i reads ScaledTable.Pts, so the scaled table needs at least as many
            // points as the percent table.
            for (int i = 0; i < ltm.PercentTable.Pts.Count; i++)
            {
                float pc = ltm.PercentTable.Pts[i].X;
                float adjustedPercent = ltm.GetDisplayedPercent(pc);
                float checkPercent = 0f;
                // TankTable mode gets only the real points and never flags them as out of range.
                if (mode == Mode.View)
                {
                    // An extra row is inserted only when the displayed percent rises across 0
                    // between two real points. The MinValue guard skips the first point, because
                    // there is no previous point yet.
                    if (adjustedPercent >= checkPercent && adjustedPercentLast < checkPercent && adjustedPercentLast != float.MaxValue && adjustedPercentLast != float.MinValue)
                    {
                        // If the point already shows as 0.00 in two-decimal form, an interpolated
                        // row would duplicate it, so none is added.
                        if (adjustedPercent.ToString(strCheckPercent) != checkPercent.ToString(strCheckPercent))
                        {
                            CreateInterpolatedItem(ltm, tableList, adjustedPercentLast, pcLast, pc, adjustedPercent, checkPercent);
                        }
                    }

                    // Both checks can fire on one step. If the displayed percent jumps from -10 to
                    // 120, a 0 % row and then a 100 % row are added, in ascending order, before
                    // the current point.
                    checkPercent = 100f;
                    if (adjustedPercent >= checkPercent && adjustedPercentLast < checkPercent && adjustedPercentLast != float.MaxValue && adjustedPercentLast != float.MinValue)
                    {
                        if (adjustedPercent.ToString(strCheckPercent) != checkPercent.ToString(strCheckPercent))
                        {
                            CreateInterpolatedItem(ltm, tableList, adjustedPercentLast, pcLast, pc, adjustedPercent, checkPercent);
                        }
                    }
                }
                // The previous values are updated after the crossing checks and before the real
                // row is added. This puts interpolated rows just ahead of the point that ended the
                // crossing.
                adjustedPercentLast = adjustedPercent;
                pcLast = pc;

                // In View mode a real row whose displayed percent is below 0 or above 100 is
                // flagged IsBlankOutRange. Interpolated rows never are, because they sit exactly
                // on a boundary.
                tableList.Add(
                    new SensorLinTableItem()
                    {
                        HPercent = pc,
                        VPercent = ltm.PercentTable.Pts[i].Y,
                        HPhysical = ltm.ScaledTable.Pts[i].X,
                        VPhysical = ltm.ScaledTable.Pts[i].Y,
                        AdjustHeight = ltm.GetDisplayedHeight(pc),
                        AdjustLinPc = ltm.GetDisplayedLinPercent(pc),
                        AdjustPc = ltm.GetDisplayedPercent(pc),
                        AdjustScaled = ltm.GetDisplayedScaled(pc),
                        IsVisibleInChart = true,
                        IsBlankOutRange = (adjustedPercent < 0 || adjustedPercent > 100) && mode == Mode.View
                    }
                );

                // An empty table keeps only its first row: setting i to Count ends the loop after
                // one item.
                if (isEmptyTable)
                    i = ltm.PercentTable.Pts.Count;
            }

            this.table = tableList.ToArray();


        }

        /// <summary>
        /// Builds a LinTabManagerBar by hand from adjustment, scaling and vessel variables instead
        /// of an init call, then runs the same crossing and row logic as FillTableFmcwFlex.
        /// </summary>
        internal void FillTableBar(DeviceDataModel dm)
        {
            LinTabManagerBar ltm = new LinTabManagerBar();

            InstanceVariables devData = dm.DevData;
            P3Functions dtm = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace);
            DtmMethodArgument arg = dm.CreateDtmMethodArgument();
            //adjustment
            double heightAdjMin = 0, heightAdjMax = 100;
            DtmMethodsBase.NormalizePhysAdjTo100Percent(devData.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl,
                devData.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl,
                devData.GetVariable("AdjustmentData_MinPercentValue").ValueDbl,
                devData.GetVariable("AdjustmentData_MaxPercentValue").ValueDbl,
                ref heightAdjMin, ref heightAdjMax);
            // The normalized adjustment heights become the manager's 0 % and 100 % heights, which
            // its displayed height and percent functions use.
            ltm.AdjHeight0 = (float)heightAdjMin;
            ltm.AdjHeight100 = (float)heightAdjMax;

            // scaling
            ltm.Scale0 = (float)(devData.GetVariable(dtm.GetParNameMinScale(arg)).ValueDbl);
            ltm.Scale100 = (float)(devData.GetVariable(dtm.GetParNameMaxScale(arg)).ValueDbl);

            //vessel
            ltm.SocketH = (float)(devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl);
            // The vessel height is also used directly below to turn each raw X percent into
            // HPhysical.
            ltm.VesselH = (float)(devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl);
            ltm.ScalingUnit = devData.GetVariable(dtm.GetParNameScalingUnit(arg)).ValueInt;
            ltm.ScalingFormat = devData.GetVariable(dtm.GetParNameScalingFormat(arg)).ValueInt;
            // NaN scaling limits are replaced by 0 so they do not spread NaN through every
            // displayed scaled value.
            if (float.IsNaN(ltm.Scale0))
                ltm.Scale0 = 0f;
            if (float.IsNaN(ltm.Scale100))
                ltm.Scale100 = 0f;
            // These use the decimal count read just above, after any NaN scaling limits have been
            // replaced.
            VolumeFormat = "0." + new string('0', ltm.ScalingFormat);
            LengthFormat = "0." + new string('0', dtm.FormatInfoDeviceUnit(arg));
            // header
            InstanceVariableArray xArray = (InstanceVariableArray)devData.GetVariable("LinTabX");
            InstanceVariableArray yArray = (InstanceVariableArray)devData.GetVariable("LinTabY");
            // As in FillTablePulsP3, points are taken up to and including the first X of 100 % or
            // more. Only a NaN Y is replaced, not a NaN X.
            for (int i = 0; i < xArray.Variables.Count; i++)
            {
                float pc = (float)xArray.Variables[i].ValueDbl;
                float linPc = (float)yArray.Variables[i].ValueDbl;
                // A NaN Y is stored as 0 so that CalculateToScaledTank gets finite points.
                if (float.IsNaN(linPc))
                    linPc = 0f;
                // The loop index is passed as the point's position in the manager's percent table.
                ltm.InitPercentTablePoint(pc, linPc, i);
                if (pc >= 100) break;
            }
            // This must run after all percent points are set and before ScaledTable and VesselVol
            // are read below.
            ltm.CalculateToScaledTank();

            List<SensorLinTableItem> tableList = new List<SensorLinTableItem>();
            //display percent

            float adjustedPercentLast = float.MinValue;
            float pcLast = float.MinValue;
            string strCheckPercent = "0.00";
            // Here the flag is only stored. Unlike FillTableFmcwFlex, the loop below does not cut
            // an empty table down to one row.
            isEmptyTable = CheckIsEmptyTable(ltm.ScaledTable.Pts);

            // This loop walks the manager's percent table, which holds only the points accepted
            // above, not the full LinTabX array.
            for (int i = 0; i < ltm.PercentTable.Pts.Count; i++)
            {
                float pc = ltm.PercentTable.Pts[i].X;
                float adjustedPercent = ltm.GetDisplayedPercent(pc);

                //Interpolated entries

                //0          
                float checkPercent = 0f;
                if (mode == Mode.View)
                {
                    if (adjustedPercent >= checkPercent && adjustedPercentLast < checkPercent && adjustedPercentLast != float.MaxValue && adjustedPercentLast != float.MinValue)
                    {
                        if (adjustedPercent.ToString(strCheckPercent) != checkPercent.ToString(strCheckPercent))
                        {
                            CreateInterpolatedItemBar(ltm, tableList, adjustedPercentLast, pcLast, pc, adjustedPercent, checkPercent);
                        }
                    }

                    //100
                    checkPercent = 100f;
                    if (adjustedPercent >= checkPercent && adjustedPercentLast < checkPercent && adjustedPercentLast != float.MaxValue && adjustedPercentLast != float.MinValue)//first pair              
                    {
                        if (adjustedPercent.ToString(strCheckPercent) != checkPercent.ToString(strCheckPercent))
                        {
                            CreateInterpolatedItemBar(ltm, tableList, adjustedPercentLast, pcLast, pc, adjustedPercent, checkPercent);
                        }
                    }
                }
                // For the row added next, HPhysical and VPhysical scale the raw percents by vessel
                // size. Example: X 50 % with VesselH 8 gives 4, and Y 25 % with VesselVol 2000
                // gives 500.
                adjustedPercentLast = adjustedPercent;
                pcLast = pc;

                //linearization table entry
                tableList.Add(
                    new SensorLinTableItem()
                    {
                        HPercent = pc,
                        VPercent = ltm.PercentTable.Pts[i].Y,
                        HPhysical = (pc / 100f) * ltm.VesselH,
                        VPhysical = (ltm.PercentTable.Pts[i].Y / 100f) * ltm.VesselVol,
                        AdjustHeight = ltm.GetDisplayedHeight(pc),
                        AdjustLinPc = ltm.GetDisplayedLinPercent(pc),
                        AdjustPc = ltm.GetDisplayedPercent(pc),
                        AdjustScaled = ltm.GetDisplayedScaled(pc),
                        IsVisibleInChart = true,
                        IsBlankOutRange = (adjustedPercent < 0 || adjustedPercent > 100) && mode == Mode.View
                    }
                );
            }

            // Replaces the table only after CalculateToScaledTank and the row loop, so GetDataRow
            // keeps returning the previous table until this point.
            this.table = tableList.ToArray();


        }

        /// <summary>
        /// Each tuple is a (height, volume) pair. Heights become percents of tankHeight and volumes
        /// become percents of the last point's volume. The physical and displayed columns hold the
        /// raw pair values. Neither format strings nor the empty flag are changed.
        /// </summary>
        internal void FillBearingTableV2(List<Tuple<float, float>> points, float tankHeight)
        {
            List<SensorLinTableItem> tableList = new List<SensorLinTableItem>();
            // The last point's volume is taken as 100 %, so points should be sorted by volume. An
            // empty list throws here, and a zero last volume or tankHeight gives infinite or NaN
            // percents.
            float maxY = points.Last().Item2;
            foreach (var p in points)
            {
                // Example: tankHeight 10, last volume 400 and the point (5, 100) give HPercent 50
                // and VPercent 25.
                float pcY = p.Item1 / tankHeight * 100;
                float linPc = p.Item2 / maxY * 100;
                tableList.Add(
                          new SensorLinTableItem()
                          {
                              HPercent = pcY,
                              VPercent = linPc,
                              HPhysical = p.Item1,
                              VPhysical=p.Item2,
                              AdjustHeight = p.Item1,
                              AdjustLinPc = linPc,
                              AdjustPc = pcY,
                              AdjustScaled = p.Item2,
                              IsVisibleInChart = true,
                              IsBlankOutRange = false
                          }
                      );
            }
            this.table = tableList.ToArray();
        }

        /// <summary>
        /// Only the point count and the second point's Y are checked. Example: points (0,0),(10,0)
        /// count as empty, while (0,0),(10,5) do not.
        /// </summary>
        public bool CheckIsEmptyTable(LinPoints table)
        {
            if (table.Count < 2)
                return true;
            // A table counts as empty when it has fewer than two points, or when its second
            // point's Y is zero, negative or NaN.
            return table[1].Y <= 0f || float.IsNaN(table[1].Y);
        }

        /// <summary>
        /// The divisor is always positive, because both callers only reach this when the previous
        /// displayed percent is below checkPercent and the current one is at or above it. The new
        /// row's AdjustPc is set to checkPercent exactly, and HPhysical and VPhysical stay 0.
        /// </summary>
        private static void CreateInterpolatedItem(LinTabManager ltm, List<SensorLinTableItem> tbl, float adjustedPercentLast, float pcLast,
            float pc, float adjustedPercent, float checkPercent)
        {
            // Linear interpolation of the raw percent where the displayed percent crosses
            // checkPercent. Example: pcLast=10 at -5 %, pc=20 at 15 %, check 0 gives 20 - 10/20*15
            // = 12.5.
            float pcNew = pc - (pc - pcLast) / (adjustedPercent - adjustedPercentLast) * (adjustedPercent - checkPercent);
            // The raw linearized percent at the crossing comes from the percent table's own Y
            // interpolation. The displayed values come from the manager's mappings at pcNew.
            float linPcNew = ltm.PercentTable.InterpolateY(pcNew);
            float heightNew = ltm.GetDisplayedHeight(pcNew);
            float adjustedPercentNew = ltm.GetDisplayedPercent(pcNew);
            float adjustLinPcNew = ltm.GetDisplayedLinPercent(pcNew);
            float scaledNew = ltm.GetDisplayedScaled(pcNew);
            tbl.Add(
                new SensorLinTableItem()
                {
                    AdjustHeight = heightNew,
                    AdjustLinPc = adjustLinPcNew,
                    AdjustPc = checkPercent,
                    AdjustScaled = scaledNew,
                    HPercent = pcNew,
                    VPercent = linPcNew,
                    IsVisibleInChart = true,
                    IsBlankOutRange = false
                }
            );

        }
        /// <summary>
        /// Uses the same crossing formula and row layout as CreateInterpolatedItem, but works with
        /// the bar manager.
        /// </summary>
        private static void CreateInterpolatedItemBar(LinTabManagerBar ltm, List<SensorLinTableItem> tbl, float adjustedPercentLast, float pcLast,
            float pc, float adjustedPercent, float checkPercent)
        {
            float pcNew = pc - (pc - pcLast) / (adjustedPercent - adjustedPercentLast) * (adjustedPercent - checkPercent);
            float linPcNew = ltm.PercentTable.InterpolateY(pcNew);
            float heightNew = ltm.GetDisplayedHeight(pcNew);
            float adjustedPercentNew = ltm.GetDisplayedPercent(pcNew);
            float adjustLinPcNew = ltm.GetDisplayedLinPercent(pcNew);
            float scaledNew = ltm.GetDisplayedScaled(pcNew);
            tbl.Add(
                new SensorLinTableItem()
                {
                    AdjustHeight = heightNew,
                    AdjustLinPc = adjustLinPcNew,
                    AdjustPc = checkPercent,
                    AdjustScaled = scaledNew,
                    HPercent = pcNew,
                    VPercent = linPcNew,
                    IsVisibleInChart = true,
                    IsBlankOutRange = false
                }
            );

        }
        #region P2
        /// <summary>
        /// Fills only the raw and displayed percent fields, which are the two columns GetDataRow
        /// returns when IsP2 is set. Height, scaled and physical values stay 0.
        /// </summary>
        internal void FillTableP2(DeviceDataModel dm)
        {
            InstanceVariables devData = dm.DevData;

            List<SensorLinTableItem> tableList = new List<SensorLinTableItem>();

            InstanceVariableArray xArray = (InstanceVariableArray)devData.GetVariable("LinTabX");
            InstanceVariableArray yArray = (InstanceVariableArray)devData.GetVariable("LinTabY");

            for (int i = 0; i < xArray.Variables.Count; i++)
            {
                float pc = (float)xArray.Variables[i].ValueDbl;
                float linPc = (float)yArray.Variables[i].ValueDbl;
                tableList.Add(
                          new SensorLinTableItem()
                          {
                              HPercent = pc,
                              VPercent = linPc,
                              AdjustLinPc = linPc,
                              AdjustPc = pc,
                              IsVisibleInChart = true,
                              IsBlankOutRange = false
                          }
                      );
                if (pc >= 100) break;
            }

            this.table = tableList.ToArray();


        }

        #endregion


        #region Met PC V2.0
        /// <summary>
        /// Works like FillTableP2, but reads the X and Y arrays from the dataset derived from fbNo.
        /// </summary>
        internal void FillTableMetV2(DeviceDataModel dm, int fbNo)
        {
            InstanceVariables devData = dm.DevData;
            // The dataset number is offset by 127 from fbNo. For example, fbNo 1 reads dataset
            // 128.
            var dataset = fbNo + 127;
            List<SensorLinTableItem> tableList = new List<SensorLinTableItem>();
            // This GetVariable overload also takes the "LT" qualifier and the dataset number, so
            // each fbNo reads its own pair of arrays.
            InstanceVariableArray xArray = (InstanceVariableArray)devData.GetVariable("LinTabX", "LT", dataset);
            InstanceVariableArray yArray = (InstanceVariableArray)devData.GetVariable("LinTabY", "LT", dataset);

            for (int i = 0; i < xArray.Variables.Count; i++)
            {
                float pc = (float)xArray.Variables[i].ValueDbl;
                float linPc = (float)yArray.Variables[i].ValueDbl;
                tableList.Add(
                          new SensorLinTableItem()
                          {
                              HPercent = pc,
                              VPercent = linPc,
                              AdjustLinPc = linPc,
                              AdjustPc = pc,
                              IsVisibleInChart = true,
                              IsBlankOutRange = false
                          }
                      );
                if (pc >= 100) break;
            }

            this.table = tableList.ToArray();


        } 
        #endregion
    }

    /// <summary>
    /// Holds one table row. The Fill methods set different subsets of its properties, and the rest
    /// stay at their default of 0 or false.
    /// </summary>
    class SensorLinTableItem
    {
        public bool IsVisibleInChart { get; set; }
        public bool IsBlankOutRange { get; set; } //visible in chart but has no x value (linearization) outside the percent range of adjustment


        /// <summary>
        /// These are the displayed values after adjustment and scaling. GetDataRow formats them in
        /// View mode.
        /// </summary>
        public double AdjustScaled { get; set; }
        public double AdjustHeight { get; set; }
        public double AdjustPc { get; set; }
        public double AdjustLinPc { get; set; }

        /// <summary>
        /// These are the raw table coordinates in percent. GetDataRow does not read them. For
        /// interpolated rows, HPercent is the computed crossing position.
        /// </summary>
        public double HPercent { get; set; }
        public double VPercent { get; set; }

        /// <summary>
        /// Only TankTable rows display these. FillTableFmcwFlex, FillTableBar and
        /// FillBearingTableV2 set them, and the other fills and interpolated rows leave them at 0.
        /// </summary>
        public double HPhysical { get; set; }
        public double VPhysical { get; set; }

    }
}
