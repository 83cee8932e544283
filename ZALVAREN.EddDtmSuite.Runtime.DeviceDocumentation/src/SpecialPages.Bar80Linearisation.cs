/*
 * Builds the documentation XML for a linearisation page of one block, but only when the block's
 * LinearisationTypeSel value is 128 or more. It reads the LinTabX/LinTabY points, configures a
 * LinTabManagerBar with adjustment, scaling and vessel geometry, and then converts each point into
 * distance, height, percent, linearised percent and scaled values. The output is a raw point
 * table, a curve image and, when the stored table text begins with "<", a page built from the
 * deserialised tank definition. A final page holds a scaled table of the points whose displayed
 * percent lies from 0 to 100, with interpolated rows where the curve crosses 0 or 100 percent. Any
 * exception ends generation, and elements already added to parentElement stay there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation {
	public partial class SpecialPages
    {

        // tabelle zur linearisierung
        private void LinearisierungBar80(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            try
            {
                // Stays -1 when the selection variable is missing, in which case nothing at all is
                // generated.
                int linTabNo = -1;

                string picId = "LinearizationCurve";
                // The block number makes image names distinct per block. Block 2 gives
                // "LinearizationCurve2", while block 0 or below keeps the bare name.
                if (BlockNo > 0) picId = picId + BlockNo.ToString();

                InstanceVariable VlinTypeSel = VariablesAccess.GetInstanceVariable("LinearisationTypeSel", BlockNo);
                if (VlinTypeSel != null)
                {
                    linTabNo = VlinTypeSel.ValueInt;
                    // Only selection values of 128 or more produce output. Lower values leave the
                    // method without adding anything.
                    if (linTabNo >= 128)
                    {
                        // The index is reset to -1 here, and every later LinTabX/LinTabY and
                        // visibility lookup through VariablesAccess uses -1, not the selection
                        // value or BlockNo.
                        linTabNo = -1;
                        InstanceVariable VlinTab = VariablesAccess.GetInstanceVariable("LinTabX", linTabNo);
                        // This text is checked near the end. A value starting with "<" is
                        // deserialised into a curve definition with its own page.
                        string linTabText = VlinTab.ValueStr;

                        // The cast means the function set registered for the context's namespace
                        // must be a P3BarFunctions. Any other type throws, and the outer catch
                        // ends generation.
                        P3BarFunctions FuncsBar = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        // One argument object is shared by all FuncsBar calls below, so they all
                        // see the same device data, dictionary, block and parameter list.
                        DtmMethodArgument Args = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);

                        UnitList units = FuncsBar.GetUnitList(Args);
                        double tabOffsetInUnit = 0.0;
                        double tabRangeInUnit = 100.0;

                        // These are unit indices stored on the device. UnitList turns each index
                        // into the unit string used in labels and values.
                        int dvcUi = devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                        int sclUi = devData.GetVariable(FuncsBar.GetParNameScalingUnit(Args)).ValueInt;
                        int flwUi = devData.GetVariable("DeviceUnits_FlowUnit").ValueInt;

                        string dvcUnit = units.Unit(dvcUi);
                        string sclUnit = units.Unit(sclUi);
                        string flwUnit = units.Unit(flwUi);

                        string unitPerc = dictionary.Text("78") + " [%]";
                        string unitScal = dictionary.Text("2610") + " [%]";
                        string unitHeight = dictionary.Text("10144") + " [" + dvcUnit + "]";
                        // The unit number is looked up again from its string so the height column
                        // label can depend on whether the device unit is a pressure unit.
                        int dvcNo = units.UnitNo(dvcUnit);
                        if (UnitConversionTable.IsPressureUnit(dvcNo))
                            unitHeight = dictionary.Text("10144") + " [" + dvcUnit + "]";
                        else
                            unitHeight = dictionary.Text("2003") + " [" + dvcUnit + "]";

                        // These are fallback formats with three decimals. All three are replaced
                        // after the helper is set up.
                        string sizeFmt = "0.000";
                        string scaleFmt = "0.000";
                        string heightFmt = "0.000";
                        LinTabManagerBar linHelper = new LinTabManagerBar();

                        double adjHeight0 = 0.0;
                        double adjHeight100 = 100.0;
                        // Receives the min/max physical and percent adjustment values and writes
                        // its results into adjHeight0 and adjHeight100 by ref. The starting 0 and
                        // 100 remain only if it does not assign them.
                        DtmMethodsBase.NormalizePhysAdjTo100Percent(devData.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl, devData.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl, devData.GetVariable("AdjustmentData_MinPercentValue").ValueDbl, devData.GetVariable("AdjustmentData_MaxPercentValue").ValueDbl, ref adjHeight0, ref adjHeight100);
                        linHelper.AdjHeight0 = (float)adjHeight0;
                        linHelper.AdjHeight100 = (float)adjHeight100;
                        // Every helper property is narrowed to float, so all conversions below run
                        // in single precision.
                        linHelper.Scale0 = (float)devData.GetVariable(FuncsBar.GetParNameMinScale(Args)).ValueDbl;
                        linHelper.Scale100 = (float)devData.GetVariable(FuncsBar.GetParNameMaxScale(Args)).ValueDbl;
                        linHelper.SocketH = (float)devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                        linHelper.VesselH = (float)devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

                        linHelper.ScalingUnit = devData.GetVariable(FuncsBar.GetParNameScalingUnit(Args)).ValueInt;

                        linHelper.ScalingFormat = devData.GetVariable(FuncsBar.GetParNameScalingFormat(Args)).ValueInt;
                        // The direct casts throw if either variable is not an array, which the
                        // outer catch handles.
                        InstanceVariableArray LinTabX = (InstanceVariableArray)devData.GetVariable("LinTabX");
                        InstanceVariableArray LinTabY = (InstanceVariableArray)devData.GetVariable("LinTabY");
                        // The helper receives points up to and including the first one with x of
                        // 100 or more. LinTabY is indexed with the same i, so it must be at least
                        // as long as LinTabX.
                        for (int i = 0; i < LinTabX.Variables.Count; ++i)
                        {
                            float x = (float)LinTabX.Variables[i].ValueDbl;
                            float y = (float)LinTabY.Variables[i].ValueDbl;
                            linHelper.InitPercentTablePoint(x, y, i);
                            if (x >= 100)
                                break;
                        }
                        // Runs after every property and table point has been set and before any
                        // GetDisplayed* query, both here and in the row loop below.
                        linHelper.CalculateToScaledTank();
                        // The scaled values at 0 and 100 percent of width are computed before the
                        // display formats are set.
                        float abglHe0 = linHelper.GetDisplayedScaled(0f);
                        float abglHe100 = linHelper.GetDisplayedScaled(100f);
                        tabOffsetInUnit = abglHe0;
                        tabRangeInUnit = abglHe100;
                        // The decimal count comes from the LinTabX FormatInfo property, with 3
                        // passed as the second argument. A value of 2 gives "0.00".
                        sizeFmt = "0." + new string('0', (int)(paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3)));
                        heightFmt = "0." + new string('0', FuncsBar.FormatInfoDeviceUnit(Args));
                        // Uses the device's scaling format as the decimal count. A value of 1
                        // turns 1000 into "1000.0".
                        scaleFmt = "0." + new string('0', devData.GetVariable(FuncsBar.GetParNameScalingFormat(Args)).ValueInt);
                        // This string is both the AdjustedVol value on the scaled page and the
                        // marker used to split the statement text below.
                        string scale100 = linHelper.Scale100.ToString(scaleFmt) + " " + sclUnit;

                        // The adjustment span is the height of the 100 percent point minus the
                        // height of the 0 percent point, both measured from the vessel bottom,
                        // followed by the device unit.
                        string linearisationDifferenceString = (linHelper.Adj100FromVesselBottom - linHelper.Adj0FromVesselBottom).ToString(heightFmt) + " " + dvcUnit;
                        string sttmnt = "";
                        // The dictionary text is chosen by whether the scaling refers to a
                        // distance unit. Both texts receive the same two inserted values.
                        if (FuncsBar.IsDistanceUnit(Args))
                            sttmnt = dictionary.Text("textA_sId_130326_103759", scale100, linearisationDifferenceString);
                        else
                            sttmnt = dictionary.Text("textB_sId_130730_151514", scale100, linearisationDifferenceString);

                        // The inserted values are located inside the formatted sentence so the
                        // sentence can be cut into two labels.
                        int idxScl = sttmnt.IndexOf(scale100);
                        int idxLin = sttmnt.IndexOf(linearisationDifferenceString);
                        // sclMsg is the text before scale100. For a statement "P <scale100> Q
                        // <lin> R", it becomes "P".
                        string sclMsg = sttmnt.Remove(idxScl, sttmnt.Length - idxScl).Trim();
                        // linMsg is the text between the end of scale100 and the start of the span
                        // value, which is "Q" in the example. This needs scale100 to come first.
                        // If either value is not found, IndexOf returns -1, Remove throws, and the
                        // outer catch ends generation.
                        string linMsg = sttmnt.Remove(idxLin, sttmnt.Length - idxLin).Remove(0, idxScl + scale100.Length).Trim();

                        // lin tab x,y values
                        SXmlElement barTabPar = new SXmlElement("Parameter");
                        Documentation.AddAttribute("Name", "LinTab", barTabPar);
                        Documentation.AddAttribute("Text", dictionary.Text("textC_sId_121114_160359"), barTabPar);
                        // The visibility and sync flags are queried for LinTabX with index -1 and
                        // are stored as "True"/"False" strings.
                        Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("LinTabX", linTabNo).ToString(), barTabPar);
                        Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("LinTabX", linTabNo).ToString(), barTabPar);
                        // The raw table gets four columns: point number, x value, y value and the
                        // distance computed from x.
                        SXmlElement linTab = new SXmlElement("Table");
                        Documentation.AddAttribute("Name", "LinTab", linTab);
                        Documentation.AddAttribute("Visible", true.ToString(), linTab);
                        SXmlElement barTabN = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Numbers", barTabN);
                        Documentation.AddAttribute("Text", "ID", barTabN);
                        SXmlElement barTabX = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Percent", barTabX);
                        Documentation.AddAttribute("Text", unitPerc, barTabX);
                        SXmlElement barTabY = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "LinPercent", barTabY);
                        Documentation.AddAttribute("Text", unitScal, barTabY);
                        SXmlElement barTabZ = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Scaled", barTabZ);
                        Documentation.AddAttribute("Text", unitHeight, barTabZ);

                        // lin tab bzw scaled values
                        SXmlElement barTabSkaled = new SXmlElement("Parameter");
                        // This parameter and its table carry the scaled view. The table element
                        // itself is also placed on the separate scaled page further down.
                        Documentation.AddAttribute("Name", "LinTabSkaled", barTabSkaled);
                        Documentation.AddAttribute("Text", dictionary.Text("textA_sId_130326_110816"), barTabSkaled);
                        Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("LinTabX", linTabNo).ToString(), barTabSkaled);
                        Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("LinTabX", linTabNo).ToString(), barTabSkaled);
                        SXmlElement linTabSkaled = new SXmlElement("Table");
                        Documentation.AddAttribute("Name", "LinTabSkaled", linTabSkaled);
                        Documentation.AddAttribute("Visible", true.ToString(), linTabSkaled);
                        // The scaled table has six columns: number, distance, filling height,
                        // percent, linearised percent and scaled value. Each column label carries
                        // its unit.
                        SXmlElement BarTabN2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Numbers2", BarTabN2);
                        Documentation.AddAttribute("Text", "ID", BarTabN2);
                        SXmlElement BarTabX2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Distance2", BarTabX2);
                        Documentation.AddAttribute("Text", unitHeight, BarTabX2);
                        SXmlElement BarTabH2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "FillingHight2", BarTabH2);
                        Documentation.AddAttribute("Text", dictionary.Text("2003") + " [" + dvcUnit + "]", BarTabH2);
                        SXmlElement BarTabY2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Percent2", BarTabY2);
                        Documentation.AddAttribute("Text", dictionary.Text("9") + " [%]", BarTabY2);
                        SXmlElement BarTabYL2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "LinPercent2", BarTabYL2);
                        Documentation.AddAttribute("Text", dictionary.Text("11") + " [%]", BarTabYL2);
                        SXmlElement BarTabZ2 = new SXmlElement("Column");
                        Documentation.AddAttribute("Name", "Scaled2", BarTabZ2);
                        Documentation.AddAttribute("Text", dictionary.Text("10") + " [" + sclUnit + "]", BarTabZ2);

                        // The arrays are read a second time, through VariablesAccess with index
                        // -1. If the result is not an array, the "as" cast yields null and the
                        // next line throws into the outer catch.
                        InstanceVariableArray IVAX = VariablesAccess.GetInstanceVariable("LinTabX", linTabNo) as InstanceVariableArray;
                        InstanceVariableArray IVAY = VariablesAccess.GetInstanceVariable("LinTabY", linTabNo) as InstanceVariableArray;
                        // Both arrays are sized to the full variable count. Entries after the
                        // cutoff point stay 0.
                        double[] dListPureDataX = new double[IVAX.Variables.Count];
                        double[] dListPureDataY = new double[IVAY.Variables.Count];
                        // The MinValue sentinels mean "no previous point", so neither crossing
                        // check can fire on the first row.
                        float percentOld = Single.MinValue;
                        double dWidthOld = Double.MinValue;
                        // Counts the interpolated rows inserted so far. It shifts the key index of
                        // every later scaled row so keys stay unique.
                        int additionalInsertedItems = 0;
                        for (int i = 0; i < IVAX.Variables.Count; ++i)
                        {
                            string widthStr = IVAX.Variables[i].ValueStr;
                            // Each stored string is parsed and reformatted with the table
                            // precision. For example, with sizeFmt "0.00", "12.5" becomes "12.50".
                            double dWidth = DtmMethodsBase.DoubleParse(widthStr);
                            widthStr = dWidth.ToString(sizeFmt);

                            string percentVaStr = IVAY.Variables[i].ValueStr;
                            percentVaStr = DtmMethodsBase.DoubleParse(percentVaStr).ToString(sizeFmt);


                            // The displayed percent for this x decides both the crossing checks
                            // and whether the point appears in the scaled table.
                            float percent = linHelper.GetDisplayedPercent((float)dWidth);
                            // Distance is VesselH·x/100 − SocketH. For example, VesselH 2000, x 50
                            // and SocketH 100 give 900.
                            string distanceStr = (linHelper.VesselH * dWidth / 100.0 - linHelper.SocketH).ToString(heightFmt);
                            string heightStr = linHelper.GetDisplayedHeight((float)dWidth).ToString(heightFmt);
                            string percentStr = percent.ToString(sizeFmt);
                            string linPercent = linHelper.GetDisplayedLinPercent((float)dWidth).ToString(sizeFmt);
                            string scaledStr = linHelper.GetDisplayedScaled((float)dWidth).ToString(scaleFmt);

                            // The raw table lists every point up to the cutoff whatever its
                            // percent. Its Scaled column holds the distance value computed above.
                            AddParameter("Number_" + (i + 1).ToString(), (i + 1).ToString(), (i + 1).ToString(), barTabN);
                            AddParameter("LinTabX_" + (i + 1).ToString(), (i + 1).ToString(), widthStr, barTabX);
                            AddParameter("LinTabY_" + (i + 1).ToString(), (i + 1).ToString(), percentVaStr, barTabY);
                            AddParameter("Scaled_" + (i + 1).ToString(), (i + 1).ToString(), distanceStr, barTabZ);


                            // wird 0% der skalierung während der tabelle erreicht?
                            if (percent >= 0 && percentOld < 0 && percentOld != Single.MaxValue && percentOld != Single.MinValue)
                            {
                                // No interpolated row is added when this point itself formats as 0
                                // at the table precision.
                                if (percentStr != 0f.ToString(sizeFmt))
                                {
                                    float p = 0f;
                                    // This is a linear interpolation of x at percent p between the
                                    // previous and current points. For example, with old x 10 at
                                    // −5% and new x 20 at 15%: 20 − 10/20·15 = 12.5.
                                    double dTab = dWidth - (dWidth - dWidthOld) / (percent - percentOld) * (percent - p);
                                    string h = (linHelper.VesselH * dTab / 100.0 - linHelper.SocketH).ToString(sizeFmt);
                                    string fh = linHelper.GetDisplayedHeight((float)dTab).ToString(heightFmt);
                                    string p1 = linHelper.GetDisplayedPercent((float)dTab).ToString(sizeFmt);
                                    string p2 = linHelper.GetDisplayedLinPercent((float)dTab).ToString(sizeFmt);
                                    string p3 = linHelper.GetDisplayedScaled((float)dTab).ToString(scaleFmt);
                                    // An inserted row takes the key index before the current
                                    // point's own row and has an empty Number cell, which marks it
                                    // as interpolated.
                                    AddParameter("Number2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), "", BarTabN2);
                                    AddParameter("Distance2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), h, BarTabX2);
                                    AddParameter("FillingHight2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), fh, BarTabH2);
                                    AddParameter("Percent2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), p1, BarTabY2);
                                    AddParameter("LinPercent2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), p2, BarTabYL2);
                                    AddParameter("Scaled2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), p3, BarTabZ2);
                                    // Raising the offset here pushes the current point's own row,
                                    // and all later rows, one key index further.
                                    ++additionalInsertedItems;
                                }
                            }
                            // wird der 100% der skalierung erreicht?
                            if (percent >= 100 && percentOld < 100 && percentOld != Single.MaxValue && percentOld != Single.MinValue)
                            {
                                // Mirrors the 0 percent case. If one step jumps from below 0 to
                                // above 100, the 0 row is inserted first and the 100 row second.
                                if (percentStr != 100f.ToString(sizeFmt))
                                {
                                    float p = 100f;
                                    // Same interpolation with p = 100. For example, old x 80 at
                                    // 90% and new x 90 at 110% give 90 − 10/20·10 = 85.
                                    double dTab = dWidth - (dWidth - dWidthOld) / (percent - percentOld) * (percent - p);
                                    string h = (linHelper.VesselH * dTab / 100.0 - linHelper.SocketH).ToString(sizeFmt);
                                    string fh = linHelper.GetDisplayedHeight((float)dTab).ToString(heightFmt);
                                    string p1 = linHelper.GetDisplayedPercent((float)dTab).ToString(sizeFmt);
                                    string p2 = linHelper.GetDisplayedLinPercent((float)dTab).ToString(sizeFmt);
                                    string p3 = linHelper.GetDisplayedScaled((float)dTab).ToString(scaleFmt);
                                    AddParameter("Number2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), "", BarTabN2);
                                    AddParameter("Distance2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), h, BarTabX2);
                                    AddParameter("FillingHight2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), fh, BarTabH2);
                                    AddParameter("Percent2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), p1, BarTabY2);
                                    AddParameter("LinPercent2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), p2, BarTabYL2);
                                    AddParameter("Scaled2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), p3, BarTabZ2);
                                    ++additionalInsertedItems;
                                }
                            }
                            // The previous values are updated even for points left out of the
                            // scaled table, so crossings are always measured against the point
                            // just before.
                            percentOld = percent;
                            dWidthOld = dWidth;
                            // Print the value of <i> in the table, but only if its within the scaling range.
                            if (percent >= 0 && percent <= 100)
                            {
                                // The key uses the shifted index, while the visible Number cell
                                // keeps the original point number i+1. Numbering can therefore
                                // skip points that fall outside 0 to 100.
                                AddParameter("Number2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), (i + 1).ToString(), BarTabN2);
                                AddParameter("Distance2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), distanceStr, BarTabX2);
                                AddParameter("FillingHight2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), heightStr, BarTabH2);
                                AddParameter("Percent2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), percentStr, BarTabY2);
                                AddParameter("LinPercent2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), linPercent, BarTabYL2);
                                AddParameter("Scaled2_" + (i + 1 + additionalInsertedItems).ToString(), (i + 1 + additionalInsertedItems).ToString(), scaledStr, BarTabZ2);
                            }

                            // The raw values are kept for the curve image. Setting i to Count ends
                            // the loop right after the first point whose x is 100 or more, so that
                            // point is included.
                            dListPureDataX[i] = IVAX.Variables[i].ValueDbl;
                            dListPureDataY[i] = IVAY.Variables[i].ValueDbl;

                            // breche tabelle nach 100% ab...
                            if (IVAX.Variables[i].ValueDbl >= 100)
                                i = IVAX.Variables.Count;
                        }

                        // The order in which columns are appended decides their order in the
                        // output table.
                        linTab.AddElement(barTabN);
                        linTab.AddElement(barTabX);
                        linTab.AddElement(barTabY);
                        linTab.AddElement(barTabZ);
                        barTabPar.AddElement(linTab);

                        // Columns are attached only after the loop, because rows are appended to
                        // each column element while it runs.
                        linTabSkaled.AddElement(BarTabN2);
                        linTabSkaled.AddElement(BarTabX2);
                        linTabSkaled.AddElement(BarTabH2);
                        linTabSkaled.AddElement(BarTabY2);
                        linTabSkaled.AddElement(BarTabYL2);
                        linTabSkaled.AddElement(BarTabZ2);
                        barTabSkaled.AddElement(linTabSkaled);

                        SXmlElement linCurvePar = new SXmlElement("Parameter");
                        // The curve parameter is named after the page plus "_Curve". Its image
                        // element refers to the same picId that the picture is generated under.
                        Documentation.AddAttribute("Name", sPageName + "_Curve", linCurvePar);
                        Documentation.AddAttribute("Text", dictionary.Text("3343"), linCurvePar);
                        Documentation.AddAttribute("Visible", true.ToString(), linCurvePar);
                        Documentation.AddAttribute("Synchronized", true.ToString(), linCurvePar);
                        SXmlElement picElem = new SXmlElement("Image");
                        Documentation.AddAttribute("Name", picId, picElem);
                        linCurvePar.AddElement(picElem);

                        // These adjustment bounds are the sensor-to-top distance plus the physical
                        // adjustment, as a percent of vessel height. For example, (100 +
                        // 200)/2000·100 = 15.
                        double dMinAdj = 0;
                        double dMaxAdj = 100.0;
                        double dMaxLin = VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance") + VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight");
                        // If reading any of these values throws, the bounds keep their defaults of
                        // 0 and 100.
                        try
                        {
                            dMinAdj = (VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance") + VariablesAccess.GetDblValue("AdjustmentData_MinPhysicalValue")) / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") * 100.0;
                            dMaxAdj = (VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance") + VariablesAccess.GetDblValue("AdjustmentData_MaxPhysicalValue")) / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") * 100.0;
                        }
                        catch { }

                        // The image list is created on demand so the picture step always has a
                        // list.
                        if (images == null)
                            images = new List<Picture>();
                        // GetPointsCount decides how many leading points are drawn. Both axes are
                        // cut to that same count.
                        var pointsToPrint = GetPointsCount(dListPureDataX);
                        GenerateLinPicture(PictureGenerator,
                            new LinearisationCurveDto()
                            {
                                XAxisText = unitPerc,
                                XAxisValues = dListPureDataX.Take(pointsToPrint).ToArray(),
                                YAxisText = unitScal,
                                YAxisValues = dListPureDataY.Take(pointsToPrint).ToArray(),
                                MinAdjustment = dMinAdj,
                                MaxAdjustment = dMaxAdj
                            }, picId);

                        // Children are appended in a fixed order: raw table, curve, an optional
                        // tank-definition page, then the scaled page.
                        parentElement.AddElement(barTabPar);
                        parentElement.AddElement(linCurvePar);
                        // Table text starting with "<" is treated as a serialised curve
                        // definition. Any other text adds no extra page.
                        if (linTabText.StartsWith("<"))
                        {
                            LinCurveDefinition lcd = LinCurveDefinition.DeSerialize(linTabText);
                            // Only tank definitions get grayed adjustment heights. Other
                            // definition types go to the page builder unchanged.
                            if (lcd is TankDefinitionBase)
                            {
                                // The lower grayed height is (min physical + sensor
                                // distance)/vessel height, scaled to HTotal. For example, (200 +
                                // 100)/2000·1000 = 150.
                                double mmAdjOffset_0 = (VariablesAccess.GetDblValue("AdjustmentData_MinPhysicalValue") + VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance")) / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") * (lcd as TankDefinitionBase).HTotal;
                                // The upper grayed height is measured from the other end: (vessel
                                // − max physical − sensor distance)/vessel·HTotal. For example,
                                // (2000 − 1500 − 100)/2000·1000 = 200.
                                double mmAdjRange_100 = (VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") - VariablesAccess.GetDblValue("AdjustmentData_MaxPhysicalValue") - VariablesAccess.GetDblValue("LinarizationCurve_SensorZeroToVesselTopDistance")) / VariablesAccess.GetDblValue("LinarizationCurve_VesselHeight") * (lcd as TankDefinitionBase).HTotal;
                                (lcd as TankDefinitionBase).AbglHeGrayed_0 = mmAdjOffset_0;
                                (lcd as TankDefinitionBase).AbglHeGrayed_100 = mmAdjRange_100;
                                (lcd as TankDefinitionBase).IsAdjustmentRelativeLinCurve = false;
                            }
                            // Builds the tank-definition page for this block, using dictionary
                            // text 78 as its label.
                            SXmlElement barTabLinPage = LinTabTankDefinition(lcd, dictionary.Text("78"), BlockNo);
                            parentElement.AddElement(barTabLinPage);
                        }

                        // eigene linTab für kallibrierte werte
                        SXmlElement barTabLinPageSkaliert = new SXmlElement("Page");
                        // This separate page holds the adjustment summary and the scaled table
                        // built in the loop.
                        Documentation.AddAttribute("Label", dictionary.Text("textA_sId_130326_110816"), barTabLinPageSkaliert);
                        Documentation.AddAttribute("PageName", "LineraisationSkaled", barTabLinPageSkaliert);
                        Documentation.AddAttribute("GenericPage", false.ToString(), barTabLinPageSkaliert);
                        Documentation.AddAttribute("GuiVisible", true.ToString(), barTabLinPageSkaliert);
                        // The labels cut from the statement text are paired with the same values
                        // that were inserted into it.
                        AddParameter("AdjustedVol", sclMsg, scale100, barTabLinPageSkaliert);
                        AddParameter("AdjustedHeight", linMsg, linearisationDifferenceString, barTabLinPageSkaliert);
                        // The same linTabSkaled element that was attached under barTabSkaled is
                        // attached here as well.
                        barTabLinPageSkaliert.AddElement(linTabSkaled);

                        parentElement.AddElement(barTabLinPageSkaliert);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during generation is caught here. The message is only stored
                // locally, and nothing more is added after the point of failure.
                string message = ex.Message;
            }
        }
    }
}
