using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Echo;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.Documentation.Contracts.Enums;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        #region PageFunctions
        private int ComparisonCurve(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // The page is skipped only when both the curve and the echo data are empty; if just
            // one of them is present, the page is still built with what that one supplies.
            if (VariablesAccess.GetValue("ComparisonEchoCurve") == "" &&
                VariablesAccess.GetValue("ComparisonEchoData") == "")
            {
                AddParameter("NoEchoCurve", dictionary.Text("user1_sId_17"), " ", parentElement);
                return 1;
            }
            



            // compute the max. value of x axis for a proper display

            EchoSensorInfo sensorInfo = new EchoSensorInfo();
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            EchoShot echoShot = new EchoShot();
            echoShot.MB_Start = 0d;

            string curveString = VariablesAccess.GetValue("ComparisonEchoCurve");
            string[] curveArray = curveString.Split('#');
            // The curve needs at least four '#'-separated fields and the echo data at least three.
            // A shorter string is ignored, so those items stay unset. When both are present, the
            // date from the echo data is parsed later and overwrites the curve date.
            if (curveArray.Length >= 4)
            {
                // version 1 for all
                echoShot.DateValue = DtmMethodsBase.DoubleParse(curveArray[0]);
                // decrypt message curve
                CurveDataP3 createdCurve = new CurveDataP3(curveArray[1]);
                // on P3 this is from und col A , on flex it goes to col C
                if (P3Functions.IsPuls(context.DeviceTypeId) || P3Functions.IsFmcw(context.DeviceTypeId) || P3Functions.IsPuls4x(context.DeviceTypeId))
                {
                    // Pulse, FMCW and Puls4x devices keep the curve in the Nah_Kurve slot, while
                    // Flex devices use Flex_Shot_Kurve. The range end and start are read back out
                    // of the stored item, so the item has to be written before they are read.
                    echoShot.Items[(int)EchoShot.EchoShotItems.Nah_Kurve] = new EchoShotItem(
                        EchoShot.EchoShotItems.Nah_Kurve, createdCurve.Serialize());
                    echoShot.Items[(int)EchoShot.EchoShotItems.MessBereichsendeAbschaltKeep] = new EchoShotItem(
                        EchoShot.EchoShotItems.MessBereichsendeAbschaltKeep,
                        ((CurveDataP3)echoShot.GetItemData(EchoShot.EchoShotItems.Nah_Kurve)).BereichseingrenzungEnd.ToString());
                    // only for nice display
                    echoShot.MB_Start = ((CurveDataP3)echoShot.GetItemData(EchoShot.EchoShotItems.Nah_Kurve)).BereichseingrenzungStart;
                }
                if (P3Functions.IsFlex(context.DeviceTypeId)) 
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.Flex_Shot_Kurve] = new EchoShotItem(
                        EchoShot.EchoShotItems.Flex_Shot_Kurve, createdCurve.Serialize());
                    echoShot.Items[(int)EchoShot.EchoShotItems.MessBereichsendeAbschaltKeep] = new EchoShotItem(
                        EchoShot.EchoShotItems.MessBereichsendeAbschaltKeep,
                        ((CurveDataP3)echoShot.GetItemData(EchoShot.EchoShotItems.Flex_Shot_Kurve)).BereichseingrenzungEnd.ToString());
                    // only for nice display
                    echoShot.MB_Start = ((CurveDataP3)echoShot.GetItemData(EchoShot.EchoShotItems.Flex_Shot_Kurve)).BereichseingrenzungStart;
                }

            }
            string dataString = VariablesAccess.GetValue("ComparisonEchoData");
            string[] dataArray = dataString.Split('#');
            if (dataArray.Length >= 3)
            {
                // version 1 for all
                echoShot.DateValue = DtmMethodsBase.DoubleParse(dataArray[0]);
                // devices other than 5.6 have from und col A , echos
                echoShot.Items[(int)EchoShot.EchoShotItems.Echos_sortier] = new EchoShotItem(
                    EchoShot.EchoShotItems.Echos_sortier, dataArray[1]);
            }
            // The extra status data is read from the same variable for both families; only the
            // target slot differs.
            if (P3Functions.IsPuls(context.DeviceTypeId) || P3Functions.IsFmcw(context.DeviceTypeId) || P3Functions.IsPuls4x(context.DeviceTypeId))
            {
                // version 2 for 5.4
                echoShot.Items[(int)EchoShot.EchoShotItems.Status_Start_End] = new EchoShotItem(
                    EchoShot.EchoShotItems.Status_Start_End,
                    VariablesAccess.GetValue("ComparisonEchoCurveAddData"));
            }
            if (P3Functions.IsFlex(context.DeviceTypeId))
            {
                // version 8 for flex
                echoShot.Items[(int)EchoShot.EchoShotItems.Flex_Status_Start_End] = new EchoShotItem(
                    EchoShot.EchoShotItems.Flex_Status_Start_End, VariablesAccess.GetValue("ComparisonEchoCurveAddData"));
            }

            // compute maximum value for nicer display if no max. available
            double maxRange = 0;
            double min = Double.MaxValue;
            double max = Double.MinValue;
            CurveDataP3 myCurve;
            // The largest range end among all the curve items becomes the X-axis fallback. Only
            // the Flex curve supplies the amplitude limits used for the Y zoom.
            if ((myCurve = (CurveDataP3)echoShot.GetItemData(EchoShot.EchoShotItems.Zielverfolgung)) != null)
            {
                if (myCurve.BereichseingrenzungEnd > maxRange) maxRange = myCurve.BereichseingrenzungEnd;
            }
            if ((myCurve = (CurveDataP3)echoShot.GetItemData(EchoShot.EchoShotItems.Rauschbibliothek)) != null)
            {
                if (myCurve.BereichseingrenzungEnd > maxRange) maxRange = myCurve.BereichseingrenzungEnd;
            }
            if ((myCurve = (CurveDataP3)echoShot.GetItemData(EchoShot.EchoShotItems.Nah_Kurve)) != null)
            {
                if (myCurve.BereichseingrenzungEnd > maxRange) maxRange = myCurve.BereichseingrenzungEnd;
            }
            if ((myCurve = (CurveDataP3)echoShot.GetItemData(EchoShot.EchoShotItems.Nahbereichswert)) != null)
            {
                if (myCurve.BereichseingrenzungEnd > maxRange) maxRange = myCurve.BereichseingrenzungEnd;
            }
            if ((myCurve = (CurveDataP3)echoShot.GetItemData(EchoShot.EchoShotItems.Flex_Shot_Kurve)) != null)
            {
                if (myCurve.BereichseingrenzungEnd > maxRange) maxRange = myCurve.BereichseingrenzungEnd;
                if (myCurve.MinValue < min) min = myCurve.MinValue;
                if (myCurve.MaxValue > max) max = myCurve.MaxValue;
            }
            sensorInfo.Version = EchoFileBase.CurrentFileVersionP3;


            // The amplitude scale depends on the device family. Flex is shown in millivolts from
            // -2500 to 2500, a pulse device with electronics variant 3 uses 150 dB and other pulse
            // devices 130 dB, and all remaining types use 150 dB.
            if (P3Functions.IsFlex(context.DeviceTypeId))
            {
                sensorInfo.Max_dB = "0";
                sensorInfo.Max_mV = "2500";
                sensorInfo.Min_mV = "-2500";
            }
            else if (P3Functions.IsPuls(context.DeviceTypeId)) sensorInfo.Max_dB =
                devData.GetVariable("ElectronicsVariantPulsRadar").ValueInt == 3 ? "150" : "130";
            else sensorInfo.Max_dB = "150";

            // The fallback only replaces an end that is zero or missing, so a range end taken from
            // the curve header always wins over the largest end found among the curve items above;
            // the cast assumes the item data for this slot is a double.
            if (echoShot.GetItemData(EchoShot.EchoShotItems.MessBereichsendeAbschaltKeep) == null ||
                (int)(double)echoShot.GetItemData(EchoShot.EchoShotItems.MessBereichsendeAbschaltKeep) == 0)
            {
                echoShot.Items[(int)EchoShot.EchoShotItems.MessBereichsendeAbschaltKeep] = new EchoShotItem(
                    EchoShot.EchoShotItems.MessBereichsendeAbschaltKeep, maxRange.ToString());

            }

            // compute value to be able to change the X - axis
            DateTime dtime = DateTime.FromOADate(echoShot.DateValue);

            // if you are choosing local time from UI: methosen should be invoked when theere is a change in selction of Radio button for local or UTCTime.
            if (SetUtcToLocalTime != null)
            {
                // Local time is choosen: Add utc time stamp in filename of the documentation.
                // Provide event to the Management system so that when the native GetLocalTimeAction is performed
                // this event can be subscribed to convert UTC time to local time.
                // Here convert UTC time to local again so that the times can be converted to Utc during serialization that is universal
                // irrespective of local time or utc time option is opted.
                DateTime localTime = SetUtcToLocalTime(dtime);
                // The delegate's local result is turned back into UTC so that the stored OA date
                // stays universal whichever time option is chosen; the picture timestamp further
                // down is made local again from the untouched dtime.
                localTime = localTime.ToUniversalTime();
                echoShot.DateValue = localTime.ToOADate();
            }

            // create User Interface and Picture
            EchoCurveViewer ui = new Echo.EchoCurveViewer();
            // get endervalues
            sensorInfo.DeviceTypeNo = VariablesAccess.GetValue("SubDeviceType");
            DtmMethodsBase currentFunctions = DtmMethodsBase.GetFunctionsByNamespace(
                context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(
                devData, context, dictionary);
            sensorInfo.Spg_offset = currentFunctions.FlexVoltageOffset(arg);

            // get the unit in order to be able to change the axis information
            Int32 BaseUnitId = VariablesAccess.GetIntValue("DeviceUnit");

            // A device unit of zero means it is not set, so the physical value unit is used
            // instead.
            if (BaseUnitId == 0)
            {
                // detect unit
                BaseUnitId = VariablesAccess.GetIntValue("DeviceUnits_PhysicalValueUnit");
            }

            // create unit string for description
            UnitList units = new UnitList(context.TypeData.UnitTableSelection);
            // if we have HARTTable: get PBTable unit:
            if (context.TypeData.UnitTableSelection == "PB") BaseUnitId =
                    new UnitList(context.TypeData.UnitTableSelection).GetHartUnit(BaseUnitId);
            // BaseUnitId is a HART unit code from here on. It picks the axis unit, the name in the
            // column headers, and the conversion target for the echo table.
            ui.ShowUnit = BaseUnitId;
            ui.Plattform = context.Plattform;

            // well we need probably there more units, so call them
            units = new UnitList("HART");
            String myUnit = units.Unit(BaseUnitId);

            ui.SetSensorInfo(sensorInfo);
            // most interesting part: the curve data
            ui.SetData(echoShot);

            ZalvarenSubDeviceId zalvaren = new ZalvarenSubDeviceId(VariablesAccess.GetValue("SubDeviceType"));
            ui.DistanzString = dictionary.Text("8");
            ui.SetCurvesName(dictionary.Text("user1_sId_134"), "", "", "");// Comparison Curve
            // The Y zoom is applied only to Flex sensors and only when the Flex curve set both
            // limits; with no Flex curve, min stays at Double.MaxValue and max at Double.MinValue,
            // so min < max fails and the viewer keeps its default scale.
            if (sensorInfo.IsFlexP3())
                if (min < max)
                {
                    // Example: a curve spanning -0.234 to 1.876 is widened to -0.334 and 1.976,
                    // then rounded to -0.3 and 2.0, one decimal place.
                    double marginY = 0.1f;
                    max = (float)Math.Round((max + marginY), 1);
                    min = (float)Math.Round((min - marginY), 1);
                    ui.Zoom(echoShot.MB_Start, (double)echoShot.GetItemData(EchoShot.EchoShotItems.MessBereichsendeAbschaltKeep), min, max);
                }

            // generic method to create the picture
            GenerateEchoPicture(PictureGenerator, ui.GetBitmapData(), "ComparisonEchoCurve");

            #region WriteFragmentFile

            // Picture

            SXmlElement echoPage = new SXmlElement("Parameter");
            SXmlElement echoPagePic = new SXmlElement("Image");
            Documentation.AddAttribute("Name", "ComparisonEchoCurve", echoPage);
            Documentation.AddAttribute("Text", dictionary.Text("user1_sId_134"), echoPage);
            Documentation.AddAttribute("Visible", true.ToString(), echoPage);
            Documentation.AddAttribute("Synchronized", true.ToString(), echoPage);
            Documentation.AddAttribute("Name", "ComparisonEchoCurve", echoPagePic);
            // Write timestamp
            DateTime dValue = dtime;

            // This uses dtime, the original value, and not echoShot.DateValue, which may already
            // have been rewritten by the conversion above.
            if (SetUtcToLocalTime != null) dValue = SetUtcToLocalTime(dValue);
            else dValue = dValue.ToLocalTime();

            Documentation.AddAttribute("Timestamp", dValue.ToOADate().ToString(), echoPagePic);

            echoPage.AddElement(echoPagePic);

            // add to picture to parent element
            parentElement.AddElement(echoPage);

            // Table

            // 3421: echodata
            echoPage = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "ComparisonEchoData", echoPage);
            Documentation.AddAttribute("Text", dictionary.Text("3421"), echoPage);
            Documentation.AddAttribute("Visible", true.ToString(), echoPage);
            Documentation.AddAttribute("Synchronized", true.ToString(), echoPage);

            SXmlElement echoTable = new SXmlElement("Table");
            Documentation.AddAttribute("Name", "ComparisonEchoDataTable", echoTable);
            Documentation.AddAttribute("Visible", true.ToString(), echoTable);
            SXmlElement echoColumn = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "ID", echoColumn);
            Documentation.AddAttribute("Text", dictionary.Text("2709"), echoColumn);
            SXmlElement echoColumn2 = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Place", echoColumn2);
            Documentation.AddAttribute("Text", dictionary.Text("2802") + " [" + myUnit + "]", echoColumn2);
            SXmlElement echoColumn3 = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Amplitude", echoColumn3);
            // Pulse, TDR and FMCW amplitudes are labelled in dB and Flex in mV. Any other
            // measuring type gets no Text attribute on this column.
            if (devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Puls ||
                devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Tdr ||
                devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Fmcw
                )
            {
                Documentation.AddAttribute("Text", dictionary.Text("2706") + " [dB]", echoColumn3);
            }
            else if (devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Flex)
            {
                Documentation.AddAttribute("Text", dictionary.Text("2706") + " [mV]", echoColumn3);
            }

            SXmlElement echoColumn4 = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Width", echoColumn4);
            Documentation.AddAttribute("Text", dictionary.Text("2804") + " [" + myUnit + "]", echoColumn4);
            SXmlElement echoColumn5 = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "FalseEcho", echoColumn5);
            Documentation.AddAttribute("Text", dictionary.Text("user1_sId_368") + " [%]", echoColumn5);
            SXmlElement echoColumn6 = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Reliability", echoColumn6);
            if (devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Puls ||
                devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Tdr ||
                devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Fmcw
                )
            {
                Documentation.AddAttribute("Text", dictionary.Text("4654") + " [dB]", echoColumn6);
            }
            else if (devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Flex)
            {
                Documentation.AddAttribute("Text", dictionary.Text("user1_sId_120426_144043") + " [mV]", echoColumn6);
            }
            SXmlElement echoColumn8 = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Mobility", echoColumn8);
            Documentation.AddAttribute("Text", dictionary.Text("user1_sId_94") + " [%]", echoColumn8);
            SXmlElement echoColumn9 = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "Level", echoColumn9);
            Documentation.AddAttribute("Text", dictionary.Text("user2_sId_598") + " [%]", echoColumn9);

            if (dataArray.Length >= 3)
            {
                // convert normal data into curently displayed unit
                EchosDataP3 echoDataP3 = (EchosDataP3)echoShot.GetItemData(EchoShot.EchoShotItems.Echos_sortier);
                // The table and its page element are attached only when echo data was parsed, so
                // without echo data the page shows just the picture.
                if (echoDataP3 != null)
                {
                    Int32 numEchos = echoDataP3.AnzahlEchos;
                    EchoDataElementP3[] echoData = echoDataP3.EchoDatenP3;
                    // numEchos is taken from the data and not from the array length, so it must
                    // not be larger than EchoDatenP3. Each value gets a 1-based row index shared
                    // across all columns, which keeps each row lined up.
                    for (Int32 i = 0; i < numEchos; i++)
                    {
                        // Distances and widths are stored in unit code 45 and are converted into
                        // the displayed unit, so the table agrees with the headers built from
                        // myUnit.
                        double distance = UnitConversionTable.ConvertUnit(
                            echoData[i].Ort,
                            45,
                            BaseUnitId);
                        double width = UnitConversionTable.ConvertUnit(
                            echoData[i].Laenge,
                            45,
                            BaseUnitId);

                        AddParameter("EchoDataId" + (i + 1).ToString(), (i + 1).ToString(),
                            echoData[i].IdNr.ToString("0"), echoColumn);
                        AddParameter("EchoDataDist" + (i + 1).ToString(), (i + 1).ToString(),
                            distance.ToString("0.000"), echoColumn2);
                        AddParameter("EchoDataAmp" + (i + 1).ToString(), (i + 1).ToString(),
                            echoData[i].Amplitude.ToString("0.0"), echoColumn3);
                        AddParameter("EchoDataWidth" + (i + 1).ToString(), (i + 1).ToString(),
                            width.ToString("0.000"), echoColumn4);
                        AddParameter("EchoDataStoerW" + (i + 1).ToString(), (i + 1).ToString(),
                            echoData[i].Stoerechow.ToString("0.0"), echoColumn5);
                        AddParameter("EchoDataMeasS" + (i + 1).ToString(), (i + 1).ToString(),
                            echoData[i].Messsicherheit.ToString("0.0"), echoColumn6);
                        AddParameter("EchoDataMobili" + (i + 1).ToString(), (i + 1).ToString(),
                            echoData[i].Mobilitaet.ToString("0.0"), echoColumn8);
                        AddParameter("EchoDataFuellW" + (i + 1).ToString(), (i + 1).ToString(),
                            echoData[i].Fuellstandsw.ToString("0.0"), echoColumn9);
                    }

                    // The ID column is filled but never added to the table. False echo is left out
                    // for Flex, and mobility is left out for TDR and FMCW. The column order here
                    // is the order in which the columns appear in the document.
                    echoTable.AddElement(echoColumn2);
                    echoTable.AddElement(echoColumn3);
                    echoTable.AddElement(echoColumn4);
                    if (devId.MeasType != ZalvarenSubDeviceId.MeasuringTypes.Flex)
                    {
                        echoTable.AddElement(echoColumn5);
                    }
                    echoTable.AddElement(echoColumn6);
                    if (
                        devId.MeasType != ZalvarenSubDeviceId.MeasuringTypes.Tdr &&
                        devId.MeasType != ZalvarenSubDeviceId.MeasuringTypes.Fmcw)
                    {
                        echoTable.AddElement(echoColumn8);
                    }
                    echoTable.AddElement(echoColumn9);
                    echoPage.AddElement(echoTable);
                    // add to picture to parent element
                    parentElement.AddElement(echoPage);
                }
            }
            #endregion

            // Every path returns 1, including the early return when no comparison curve is stored.
            return 1;
        }
        #endregion

        #region PublicMethods

        /// <summary>
        /// Function to get a parameter element containing an image and a table of echo data for a single echo
        /// </summary>
        /// <param name="img">The echo curve image</param>
        /// <param name="Date">Date of the curve</param>
        /// <param name="FileName">Filename of the curve file</param>
        /// <param name="ShotNr">The shot number</param>
        /// <param name="Echodata">The data of the echo this curve belongs to</param>
        /// <param name="StoerEchodata">The data of the false echos in this curve</param>
        /// <param name="MeasType">The measurement type</param>
        /// <param name="Unit">the unit of distances</param>
        public static SXmlElement SingleEchoCurve(
                Image img,
                String Date,
                String FileName,
                String ShotNr,
                String[,] Echodata,
                String[,] StoerEchodata,
                String Note,
                ZalvarenSubDeviceId.MeasuringTypes MeasType = ZalvarenSubDeviceId.MeasuringTypes.Unknown,
                String Unit = null)
        {
            // This overload forwards to the full version with text id "2807" filled in, and it
            // keeps the other arguments in the same order.
            return SingleEchoCurve(img, Date, FileName, ShotNr, Echodata, StoerEchodata, Note, "2807", MeasType, Unit);
        }
        #endregion

    }
}
