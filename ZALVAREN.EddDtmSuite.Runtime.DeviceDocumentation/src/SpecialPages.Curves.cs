/*
 * Builds parts of a device documentation page as SXmlElement trees: a sensor linearisation table
 * with a generated curve picture, a two-column device details table, and a false-signal table.
 * Each builder creates a "Parameter" element and fills a "Table" with "Column" elements whose rows
 * are added through AddParameter. It appends the result to the caller's parent element only when
 * there is data to show. Values come from VariablesAccess and devData, captions from dictionary,
 * and the curve picture from the PictureGenerator delegate. GetPointsCount trims the curve to its
 * rising start before GenerateLinPicture renders it and stores the result in Images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Writes the ApprovalSensLin parameter, then the table and curve only when devData knows
        /// SensLinTabX. sPageName names the curve parameter, and BlockNo selects the approval
        /// parameter and suffixes the picture name.
        /// </summary>
        private void SensorLinearisierung(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // The table variables are read with this fixed index rather than with BlockNo.
            const int index = -1;
            #region Generate Inputs for the picture
            var imageName = "SensorLinearization";
            // Example: BlockNo 2 gives "SensorLinearization2", while 0 or a negative number keeps
            // the base name. This string is both the Image element's Name and the key used in
            // Images.
            if (BlockNo > 0)
            {
                imageName += BlockNo.ToString();
            }
            AddParameter("ApprovalSensLin", parentElement, BlockNo, Indent.Standard);

            if (devData.GetVariable("SensLinTabX") != null)
            {
                SXmlElement l_pagePar = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "SensLinTab", l_pagePar);
                Documentation.AddAttribute("Text", dictionary.Text("dev1_sId_22"), l_pagePar);
                Documentation.AddAttribute("Visible", VariablesAccess.IsVisible("SensLinTabX", index).ToString(), l_pagePar);
                Documentation.AddAttribute("Synchronized", VariablesAccess.IsSyncronized("SensLinTabX", index).ToString(),
                    l_pagePar);

                SXmlElement l_table = new SXmlElement("Table");
                Documentation.AddAttribute("Name", "LinTab", l_table);
                Documentation.AddAttribute("Visible", true.ToString(), l_table);

                SXmlElement numbersColumn = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Numbers", numbersColumn);
                Documentation.AddAttribute("Text", "", numbersColumn);

                SXmlElement percentageColumn = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Percent", percentageColumn);
                Documentation.AddAttribute("Text", dictionary.Text("dev2_sId_12", "bar"), percentageColumn);

                SXmlElement linPercentColumn = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "LinPercent", linPercentColumn);
                Documentation.AddAttribute("Text", dictionary.Text("dev2_sId_13", "bar"), linPercentColumn);

                // Both casts are used without a null check. Y is indexed with every X position, so
                // SensLinTabY must have at least as many entries as SensLinTabX.
                var xValues = VariablesAccess.GetInstanceVariable("SensLinTabX", index) as InstanceVariableArray; // X
                var yValues = VariablesAccess.GetInstanceVariable("SensLinTabY", index) as InstanceVariableArray; // Y
                var xPts = new double[xValues.Variables.Count];
                var yPts = new double[yValues.Variables.Count];

                // The FormatInfo property of SensLinTabX sets the decimal places for both columns.
                // For example, 3 yields "0.000", so "12.5" is shown as "12.500".
                var formatString = "0." + new string('0', (int)paramList.Items.GetItemByName("SensLinTabX").GetPropertyValue("FormatInfo", 3));
                for (int i = 0; i < xValues.Variables.Count; i++)
                {
                    var xStr = xValues.Variables[i].ValueStr;
                    // The text value is parsed and reformatted for the table, while the curve
                    // below uses ValueDbl.
                    xStr = DtmLibrary.DtmMethodsBase.DoubleParse(xStr).ToString(formatString);
                    
                    var yStr = yValues.Variables[i].ValueStr;
                    yStr = DtmLibrary.DtmMethodsBase.DoubleParse(yStr).ToString(formatString);

                    // Each row is keyed by its 1-based position, and that shared row number ties
                    // the X, Y and number cells together across the three columns.
                    AddParameter("SensLinTabX_" + (i + 1), (i + 1).ToString(), xStr, percentageColumn);
                    AddParameter("SensLinTabY_" + (i + 1), (i + 1).ToString(), yStr, linPercentColumn);
                    AddParameter("SensNumber_" + (i + 1), (i + 1).ToString(), (i + 1).ToString(), numbersColumn);
                    xPts[i] = xValues.Variables[i].ValueDbl;
                    yPts[i] = yValues.Variables[i].ValueDbl;

                    // An X of 10000 or more ends the table after its own row has been written,
                    // because setting i to Count exits the loop. Later array entries stay 0. For
                    // example, X = 0, 50, 100, 10000, 0 gives a curve of 4 points, with the 10000
                    // point included.
                    if (xValues.Variables[i].ValueDbl >= 10000)
                    {
                        i = xValues.Variables.Count;
                    }
                }

                // The order of these calls sets the column order of the table.
                l_table.AddElement(numbersColumn);
                l_table.AddElement(percentageColumn);
                l_table.AddElement(linPercentColumn);

                l_pagePar.AddElement(l_table);

                parentElement.AddElement(l_pagePar);

                // This second parameter holds only a reference by name to the image, and the
                // picture itself is stored in Images under the same name.
                l_pagePar = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", sPageName + "_Curve", l_pagePar);
                Documentation.AddAttribute("Text", dictionary.Text("3343"), l_pagePar);
                Documentation.AddAttribute("Visible", true.ToString(), l_pagePar);
                Documentation.AddAttribute("Synchronized", true.ToString(), l_pagePar);

                SXmlElement l_image = new SXmlElement("Image");
                Documentation.AddAttribute("Name", imageName, l_image);
                l_pagePar.AddElement(l_image);

                parentElement.AddElement(l_pagePar);

                // Creates the images list on first use, before the picture is generated.
                if (images == null)
                {
                    images = new List<Picture>();
                }
                // The picture the Image element names: the table's rising points as a curve.
                int pointsToPrint = GetPointsCount(xPts);
                // Both axes are cut to the same count, so X and Y stay paired by index.
                GenerateLinPicture(PictureGenerator, new LinearisationCurveDto()
                {
                    XAxisText = dictionary.Text("dev2_sId_12", "bar"),
                    XAxisValues = xPts.Take(pointsToPrint).ToArray(),
                    YAxisText = dictionary.Text("dev2_sId_13", "bar"),
                    YAxisValues = yPts.Take(pointsToPrint).ToArray()
                }, imageName);
            }
        }

        ///<summary>
        ///returns the number of elements before the x value are not monotonously increasing -> the start Point for sensor linearisation
        ///</summary>
        private int GetPointsCount(double[] xValues)
        {
            // Counts the first point plus each following point that is strictly greater than the
            // one before it, and stops at the first point that does not rise. Example: {0, 20, 20,
            // 40} gives 2. An empty array still gives 1, and Take(1) on it then yields an empty
            // axis.
            var count = 1;
            if (xValues.Length > 1)
            {
                for (var i = 0; i < xValues.Length - 1; i++)
                {
                    if (xValues[i] < xValues[i + 1])
                    {
                        count++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// Generates linearisation curve images
        /// </summary>
        private void GenerateLinPicture(
            Func<PictureType, object, string> pictureGenerator,
            LinearisationCurveDto dataObject,
            string prefix)
        {
            // Every linearisation picture is square and uses a fixed font size.
            dataObject.FontSize = 20.48f;
            dataObject.PictureWidth = PICTURE_RAW_WIDTH;
            dataObject.PictureHeight = dataObject.PictureWidth;
            // A null delegate yields null. A null or empty result stores nothing, and otherwise
            // the returned string becomes PictureAsBytes.
            var generatedPicture = pictureGenerator?.Invoke(PictureType.LinearisationCurve, dataObject);
            if (!String.IsNullOrEmpty(generatedPicture))
            {
                Picture p = new Picture { PictureAsBytes = generatedPicture };
                if (p != null)
                {
                    p.Name = prefix;
                    // The display text is the picture name plus ".png".
                    p.Text = prefix + ".png";

                    // An earlier picture with the same name is removed so that regenerating keeps
                    // one current entry. List.Find returns only the first match, so only one old
                    // entry is removed.
                    var item = Images.Find(image => image.Name == prefix);
                    if (item != null)
                    {
                        Images.Remove(item);
                    }

                    Images.Add(p);
                }
            }
        }

        #endregion Generate Inputs for the picture

        /// <summary>
        /// Returns the number of non-empty rows written. Nothing is appended and 0 is returned
        /// unless both arrays exist, have equal lengths and hold at least one non-blank row.
        /// </summary>
        private int DeviceDetails(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            int pcount = 0;

            SXmlElement pageTable = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "DeviceDetails", pageTable);
                // The page caption depends on the measuring type derived from
                // context.DeviceTypeId: capacitive, conductive and Diff use one text, and all
                // other types use the other.
                ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                if (
                        (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Capacitive ||
                         zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Conductive) ||
                        zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Diff)
                {
                    Documentation.AddAttribute("Text", dictionary.Text("6109"), pageTable);
                }
                else
                {
                    Documentation.AddAttribute("Text", dictionary.Text("4754"), pageTable);
                }
                Documentation.AddAttribute("Visible", true.ToString(), pageTable);
                Documentation.AddAttribute("Synchronized", true.ToString(), pageTable);

                SXmlElement DeviceDetailsTable = new SXmlElement("Table");
                Documentation.AddAttribute("Name", "DeviceDetails_Table", DeviceDetailsTable);
                Documentation.AddAttribute("Visible", true.ToString(), DeviceDetailsTable);

                SXmlElement DeviceDetails_ColA = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "DeviceDetailsColA", DeviceDetails_ColA);
                Documentation.AddAttribute("Text", dictionary.Text("4755"), DeviceDetails_ColA);

                SXmlElement DeviceDeatils_ColB = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "DeviceDetailsColB", DeviceDeatils_ColB);
                Documentation.AddAttribute("Text", dictionary.Text("4756"), DeviceDeatils_ColB);

                // Unlike the linearisation table, these arrays are read for the given BlockNo.
                InstanceVariableArray oDeviceDetailsColA = VariablesAccess.GetInstanceVariable("DeviceDetailsColA", BlockNo) as InstanceVariableArray;
                InstanceVariableArray oDeviceDetailsColB = VariablesAccess.GetInstanceVariable("DeviceDetailsColB", BlockNo) as InstanceVariableArray;

                if (oDeviceDetailsColA != null && oDeviceDetailsColB != null)
                {
                    if (oDeviceDetailsColA.Variables.Count == oDeviceDetailsColB.Variables.Count)
                    {
                        for (int i = 0; i < oDeviceDetailsColA.Variables.Count; i++)
                        {
                            // A row is skipped only when both cells are blank after trimming. Row
                            // numbers keep the array position, so filled entries 1 and 3 produce
                            // rows "1" and "3".
                            if (oDeviceDetailsColA.Variables[i].ValueStr.Trim() != "" || oDeviceDetailsColB.Variables[i].ValueStr.Trim() != "")
                            {
                                AddParameter("DeviceDetailsColA" + "_" + (i + 1), (i + 1).ToString(),
                                    oDeviceDetailsColA.Variables[i].ValueStr, DeviceDetails_ColA);
                                AddParameter("DeviceDetailsColB" + "_" + (i + 1), (i + 1).ToString(),
                                    oDeviceDetailsColB.Variables[i].ValueStr, DeviceDeatils_ColB);
                                pcount++;
                            }
                        }

                        if (pcount > 0)
                        {
                            DeviceDetailsTable.AddElement(DeviceDetails_ColA);
                            DeviceDetailsTable.AddElement(DeviceDeatils_ColB);
                            pageTable.AddElement(DeviceDetailsTable);
                            parentElement.AddElement(pageTable);
                        }
                    }
                }
            
            return pcount;
        }

        /// <summary>
        /// Builds the false-signal table with ID, start, end and amplitude columns. The data source
        /// depends on context.Plattform: P2 and P3 each have their own format, and any other
        /// platform adds nothing.
        /// </summary>
        private void stoerEditieren(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // The unit is DeviceUnit, or DeviceUnits_PhysicalValueUnit when DeviceUnit is 0.
            int commissioningUnit = VariablesAccess.GetIntValue("DeviceUnit");
            if (commissioningUnit == 0)
            {
                commissioningUnit = VariablesAccess.GetIntValue("DeviceUnits_PhysicalValueUnit");
            }
            var list = new UnitList(context.TypeData.UnitTableSelection);
            // With the "PB" unit table the code is mapped to a HART code. The label is then always
            // looked up in the HART list.
            if (context.TypeData.UnitTableSelection == "PB")
                commissioningUnit = new UnitList(context.TypeData.UnitTableSelection).GetHartUnit(commissioningUnit);
            list = new UnitList("HART");
            var xUnit = list.Unit(commissioningUnit);

            SXmlElement pagePar = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "FalseSignal", pagePar);
            Documentation.AddAttribute("Text", dictionary.Text("2113"), pagePar);
            Documentation.AddAttribute("Visible", true.ToString(), pagePar);
            Documentation.AddAttribute("Synchronized", true.ToString(), pagePar);

            SXmlElement table = new SXmlElement("Table");
            Documentation.AddAttribute("Name", "FalseSignalDataTable", table);
            Documentation.AddAttribute("Visible", true.ToString(), table);

            SXmlElement idCol = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "ID", idCol);
            Documentation.AddAttribute("Text", dictionary.Text("2709"), idCol);

            SXmlElement startCol = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Start", startCol);
            // The unit label appears in brackets in the Start and End headers, while Amplitude
            // always shows dB.
            Documentation.AddAttribute("Text", dictionary.Text("2827") + " [" + xUnit + "]", startCol);

            SXmlElement endCol = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "End", endCol);
            Documentation.AddAttribute("Text", dictionary.Text("2086") + " [" + xUnit + "]", endCol);

            SXmlElement ampldCol = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Amplitude", ampldCol);
            Documentation.AddAttribute("Text", dictionary.Text("2706") + " [dB]", ampldCol);

            if (context.Plattform == "P2")
            {
                // For P2, the FalseSignal value is deserialized and AnzahlEchos rows are read from
                // EchoDatenSE, so that array must hold at least that many entries.
                EchodatenType edtype = EchodatenType.DeSerialize(VariablesAccess.GetValue("FalseSignal"));
                if (edtype != null)
                {
                    int nEchos = edtype.AnzahlEchos;
                    StoerEchoDataElement[] echodata = edtype.EchoDatenSE;
                    for (int i = 0; i < nEchos; i++)
                    {
                        // Start and end are converted from unit code 48 to the commissioning unit
                        // before being formatted with two decimals.
                        var convertedStart = DtmLibrary.UnitConversionTable.ConvertUnit(echodata[i].Anfang,
                            48, commissioningUnit);
                        var convertedEnd = DtmLibrary.UnitConversionTable.ConvertUnit(echodata[i].Ende,
                            48, commissioningUnit);
                        
                        AddParameter("FalseSignalDataID" + (i + 1), (i + 1).ToString(),
                            echodata[i].IdNr.ToString(), idCol);
                        AddParameter("FalseSignalDataStart" + (i + 1), (i + 1).ToString(),
                            convertedStart.ToString("0.00"), startCol);
                        AddParameter("FalseSignalDataEnd" + (i + 1), (i + 1).ToString(),
                            convertedEnd.ToString("0.00"), endCol);
                        AddParameter("FalseSignalDataAmp" + (i + 1), (i + 1).ToString(),
                            echodata[i].Amp.ToString("0.0"), ampldCol);
                    }
                    // The table is appended whenever deserialization succeeds, so zero echoes
                    // still produce a table with headers only.
                    table.AddElement(idCol);
                    table.AddElement(startCol);
                    table.AddElement(endCol);
                    table.AddElement(ampldCol);

                    pagePar.AddElement(table);
                    parentElement.AddElement(pagePar);
                }
            }
            else if (context.Plattform == "P3")
            {
                // For P3, EchoData is split at '#' and its third field is deserialized. If there
                // are fewer than three fields, or deserialization gives null, nothing is added.
                string data = VariablesAccess.GetValue("EchoData");
                string[] echodata = data.Split('#');
                if (echodata.Length >= 3)
                {
                    FalseSignalsDataP3 fsdp3 = FalseSignalsDataP3.DeSerialize(echodata[2]);
                    if (fsdp3 != null)
                    {
                        int nSignals = fsdp3.FalseSignalsCount;
                        FalseSignalDataElementP3[] fsde = fsdp3.FalseSignalDataP3;
                        // FalseSignalsCount rows are read from FalseSignalDataP3, so the array
                        // must be at least that long. Begin and End are formatted as stored,
                        // without the unit conversion used in the P2 branch.
                        for (int i = 0; i < nSignals; i++)
                        {
                            AddParameter("FalseSignalDataID" + (i + 1), (i + 1).ToString(),
                                fsde[i].IdNr.ToString(), idCol);
                            AddParameter("FalseSignalDataStart" + (i + 1), (i + 1).ToString(),
                                fsde[i].Begin.ToString("0.00"), startCol);
                            AddParameter("FalseSignalDataEnd" + (i + 1), (i + 1).ToString(),
                                fsde[i].End.ToString("0.00"), endCol);
                            AddParameter("FalseSignalDataAmp" + (i + 1), (i + 1).ToString(),
                                fsde[i].Amplitude.ToString("0.0"), ampldCol);
                        }
                        // As in the P2 branch, the table is appended even when the count is 0.
                        table.AddElement(idCol);
                        table.AddElement(startCol);
                        table.AddElement(endCol);
                        table.AddElement(ampldCol);

                        pagePar.AddElement(table);
                        parentElement.AddElement(pagePar);
                    }
                }
            }
        }
    }
}
