/*
 * Renders a device's linearization table as a curve picture and returns the encoded image bytes. A
 * name key picks one of several entry methods. Each entry method clears the shared static fields,
 * fills in the variable names and block addressing for its device family, then calls the common
 * generator. That generator reads the curve type and the LinTabX/LinTabY arrays from the current
 * device model and may compute two adjustment markers. It then trims the table to its rising part
 * and asks the documentation library to draw the curve. The result is placed on the right half of
 * a background picture or of a transparent canvas.
 */
using CyraRen;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.PictureGeneration
{
    /// <summary>
    /// Static state: the generator takes its variable names and block addresses from the fields
    /// below, so an entry method must set them right before the generator runs.
    /// </summary>
    public static class DynamicPictureGenerators
    {
        /// <summary>
        /// Used when no background picture is given. The curve is drawn at half this width (225 px)
        /// and placed on the right half.
        /// </summary>
        public static int OVERLAY_PICTURE_WIDTH = 450;

        public static int OVERLAY_PICTURE_HEIGHT = 190;

        /// <summary>
        /// Name of the variable whose integer value decides whether a table curve is drawn at all.
        /// </summary>
        private static string _linCurveTypeVariableName;

        /// <summary>
        /// Variables holding the physical values that become the two adjustment markers. Only the
        /// Fmcw, Bar80 and Flex80 entry points set them.
        /// </summary>
        private static string _minAdjustmentDataVariableName;

        private static string _maxAdjustmentDataVariableName;

        /// <summary>
        /// Block types and block number used to address block-based variables. Only the MetV2 entry
        /// point sets them; the others leave empty strings and block 0.
        /// </summary>
        private static string _blockTypeLinType;

        private static string _blockTypeLinData;

        private static int _blockNo;

        /// <summary>
        /// Added to _blockNo when reading LinTabX/LinTabY, so the table can live in a different
        /// block than the curve-type variable.
        /// </summary>
        private static int _blockNoOffsetLinData;

        /// <summary>
        /// Returns null for any unknown name, so callers must check before invoking. Three names
        /// share the Fmcw generator. The delegate arguments are background name, block index and
        /// extra info.
        /// </summary>
        public static Func<string, int, string, byte[]> GetPictureGenerator(string pictureGeneratorName) =>
            pictureGeneratorName switch
            {
                "Linearisierung" => DynamicLinCurvePictureGeneratorGeneric,
                "LinearisierungFmcw" => DynamicLinCurvePictureGeneratorFmcw,
                "LinearisierungPuls2x" => DynamicLinCurvePictureGeneratorFmcw,
                "LinearisierungP4" => DynamicLinCurvePictureGeneratorFmcw,
                "LinearisierungBar80" => DynamicLinCurvePictureGeneratorBar80,
                "LinearisierungFlex80" => DynamicLinCurvePictureGeneratorFlex80,
                "LinearisierungMetV2" => DynamicLinCurvePictureGeneratorMetV2,
                _ => null,
            };

        /// <summary>
        /// blockIndex is not used here. Only the curve-type name is set, so both adjustment names
        /// stay empty.
        /// </summary>
        public static byte[] DynamicLinCurvePictureGeneratorGeneric(string backgroundPictureName, int blockIndex = -1, string addInfo = null)
        {
            ResetVariables();
            _linCurveTypeVariableName = "LinearisationTypeSel";
            return DynamicLinCurvePictureGenerator(backgroundPictureName, addInfo);
        }

        public static byte[] DynamicLinCurvePictureGeneratorFmcw(string backgroundPictureName, int blockIndex = -1, string addInfo = null)
        {
            ResetVariables();
            _linCurveTypeVariableName = "LinarizationCurve_CurveType";
            _minAdjustmentDataVariableName = "Level_AdjustmentData_MinPhysicalValue";
            _maxAdjustmentDataVariableName = "Level_AdjustmentData_MaxPhysicalValue";
            return DynamicLinCurvePictureGenerator(backgroundPictureName, addInfo);
        }

        public static byte[] DynamicLinCurvePictureGeneratorBar80(string backgroundPictureName, int blockIndex = -1, string addInfo = null)
        {
            ResetVariables();
            _linCurveTypeVariableName = "LinearisationTypeSel";
            _minAdjustmentDataVariableName = "AdjustmentData_MaxPhysicalValue";
            _maxAdjustmentDataVariableName = "AdjustmentData_MinPhysicalValue";
            return DynamicLinCurvePictureGenerator(backgroundPictureName, addInfo);
        }

        public static byte[] DynamicLinCurvePictureGeneratorFlex80(string backgroundPictureName, int blockIndex = -1, string addInfo = null)
        {
            ResetVariables();
            _linCurveTypeVariableName = "LinearisationTypeSel";
            _minAdjustmentDataVariableName = "Level_AdjustmentData_MinPhysicalValue";
            _maxAdjustmentDataVariableName = "Level_AdjustmentData_MaxPhysicalValue";
            return DynamicLinCurvePictureGenerator(backgroundPictureName, addInfo);
        }

        /// <summary>
        /// For example, blockIndex 2 reads the curve type from FB block 2 and the tables from LT
        /// block 129. The adjustment names stay empty here.
        /// </summary>
        public static byte[] DynamicLinCurvePictureGeneratorMetV2(string backgroundPictureName, int blockIndex = -1, string addInfo = null)
        {
            ResetVariables();
            _linCurveTypeVariableName = "FbLinearisationTypeSel";
            _blockTypeLinType = "FB";
            _blockTypeLinData = "LT";
            _blockNo = blockIndex;
            _blockNoOffsetLinData = 127; // +127 at linearization data for Met
            return DynamicLinCurvePictureGenerator(backgroundPictureName, addInfo);
        }

        /// <summary>
        /// Clears every field so that names or block numbers from a previous entry point cannot
        /// carry over into this call.
        /// </summary>
        private static void ResetVariables()
        {
            _linCurveTypeVariableName = string.Empty;
            _minAdjustmentDataVariableName = string.Empty;
            _maxAdjustmentDataVariableName = string.Empty;
            _blockTypeLinType = string.Empty;
            _blockTypeLinData = string.Empty;
            _blockNo = 0;
            _blockNoOffsetLinData = 0;
        }

        /// <summary>
        /// Returns an empty array when the curve-type variable is missing or below 128, or when
        /// either table is missing or not an array variable.
        /// </summary>
        private static byte[] DynamicLinCurvePictureGenerator(string backgroundPictureName, string addInfo = null)
        {
            var deviceModel = DeviceDataModel.DeviceModel;

            var variables = deviceModel.DevData;

            InstanceVariable linCurveType = variables.GetVariable(_linCurveTypeVariableName, _blockTypeLinType, _blockNo);
            // A null variable makes the lifted comparison false, so this also covers the
            // missing-variable case.
            if (linCurveType?.ValueInt >= 128)
            {
                var linTabX = variables.GetVariable("LinTabX", _blockTypeLinData, _blockNo + _blockNoOffsetLinData) as InstanceVariableArray;
                var linTabY = variables.GetVariable("LinTabY", _blockTypeLinData, _blockNo + _blockNoOffsetLinData) as InstanceVariableArray;

                if (linTabX != null && linTabY != null)
                {
                    // Both arrays are filled in one loop bounded by the X count. The elements are
                    // looked up by name, LinTabX0, LinTabX1 and so on, not by position.
                    double[] linTabXArray = new double[linTabX.Variables.Count];
                    double[] linTabYArray = new double[linTabY.Variables.Count];

                    for (int i = 0; i < linTabX.Variables.Count; i++)
                    {
                        linTabXArray[i] = linTabX.Variables[string.Format("LinTabX{0}", i)].ValueDbl;
                        linTabYArray[i] = linTabY.Variables[string.Format("LinTabY{0}", i)].ValueDbl;
                    }

                    // These stay NaN unless the device is Bar80, Flex or Fmcw and both vessel
                    // variables exist.
                    double cap0 = double.NaN;
                    double cap100 = double.NaN;

                    if (P3Functions.IsBar80(deviceModel.Context.DeviceTypeId) || P3Functions.IsFlex(deviceModel.Context.DeviceTypeId) || P3Functions.IsFmcw(deviceModel.Context.DeviceTypeId))
                    {
                        if (variables.Exists("LinarizationCurve_SensorZeroToVesselTopDistance")
                         && variables.Exists("LinarizationCurve_VesselHeight"))
                        {
                            // x is the distance from the sensor zero to the vessel bottom. With
                            // distance 0.5 and height 10, x is 10.5. A min value of 10.5 then
                            // gives cap0 = 0, and a max value of 0.5 gives cap100 =
                            // (10.5-0.5)/10*100 = 100.
                            var x = variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl
                                  + variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
                            // Any lookup failure resets both markers to NaN. A zero vessel height
                            // does not throw: double division yields infinity or NaN instead.
                            try // Shows exception when var not defined
                            {
                                cap0 = (x - variables.GetVariable(_minAdjustmentDataVariableName).ValueDbl) / variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl * 100.0;
                                cap100 = (x - variables.GetVariable(_maxAdjustmentDataVariableName).ValueDbl) / variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl * 100.0;
                            }
                            catch
                            {
                                cap0 = double.NaN;
                                cap100 = double.NaN;
                            }
                        }
                    }

                    string verticalTitle = @"Lin %";
                    string horizontalTitle = @"%";

                    // Each axis title is the first character of a dictionary text followed by "
                    // %". Without a dictionary, the fixed defaults above are kept.
                    if (deviceModel.Dictionary != null)
                    {
                        horizontalTitle = deviceModel.Dictionary.Text("78").Substring(0, 1) + @" %"; // "xx %", e.g. "Adj %"
                        verticalTitle = deviceModel.Dictionary.Text("2610").Substring(0, 1) + @" %";
                    }

                    // Cursor at this index
                    int cursorIndex = int.MinValue;
                    // A missing or unparsable addInfo leaves int.MinValue, the same value
                    // GenerateCurvePicture uses as its default.
                    if (addInfo != null)
                    {
                        if (int.TryParse(addInfo, out int ad))
                        {
                            cursorIndex = ad;
                        }
                    }

                    // Delete extruded values behind maximum value (e.g. Radar vap sensor)
                    var pointsCount = GetPointsCount(linTabXArray); // count of increasing x-values

                    // With no background, the output is a transparent 450x190 picture. The 225 px
                    // wide curve is drawn from x = 224, one pixel left of the midpoint.
                    if (backgroundPictureName == null)
                    {
                        using (Stream stream = GenerateCurvePicture(
                                linTabXArray.Take(pointsCount).ToArray(),
                                linTabYArray.Take(pointsCount).ToArray(),
                                horizontalTitle,
                                verticalTitle,
                                cap0,
                                cap100,
                                OVERLAY_PICTURE_WIDTH / 2,
                                OVERLAY_PICTURE_HEIGHT,
                                cursorIndex))
                        {
                            using (var surface = SKSurface.Create(new SKImageInfo(OVERLAY_PICTURE_WIDTH, OVERLAY_PICTURE_HEIGHT)))
                            using (var bitmapCurve = SKBitmap.Decode(stream))
                            {
                                var canvas = surface.Canvas;

                                canvas.Clear(SKColors.Transparent);

                                // Draw the curve picture 
                                canvas.DrawBitmap(bitmapCurve, OVERLAY_PICTURE_WIDTH / 2f - 1f, 0);

                                // Create an image
                                using (var image = surface.Snapshot())
                                using (var data = image.Encode())
                                {
                                    return data.ToArray();
                                }
                            }
                        }
                    }

                    // The curve is sized to half the background width and its full height, then
                    // drawn over the background at width/2 - 1. Drawing order matters: the
                    // background goes first so the curve stays on top.
                    using (Stream background = DtmXmlsLib.GetStreamOfFile(backgroundPictureName)) // Background
                    using (SKBitmap bitmapBackground = SKBitmap.Decode(background))
                    using (SKImage imageBackground = SKImage.FromBitmap(bitmapBackground))
                    {
                        // Generate curve picture
                        using (Stream stream = GenerateCurvePicture(
                                linTabXArray.Take(pointsCount).ToArray(),
                                linTabYArray.Take(pointsCount).ToArray(),
                                horizontalTitle,
                                verticalTitle,
                                cap0,
                                cap100,
                                bitmapBackground.Width / 2, // half width
                                bitmapBackground.Height,
                                cursorIndex))
                        {
                            using (var surface = SKSurface.Create(new SKImageInfo(bitmapBackground.Width, bitmapBackground.Height)))
                            using (var bitmapCurve = SKBitmap.Decode(stream))
                            {
                                var canvas = surface.Canvas;

                                // Draw the background picture 
                                canvas.DrawBitmap(bitmapBackground, 0f, 0f);

                                // Draw the curve picture 
                                canvas.DrawBitmap(bitmapCurve, bitmapBackground.Width / 2f - 1f, 0);

                                // Create an image
                                using (var image = surface.Snapshot())
                                using (var data = image.Encode())
                                {
                                    return data.ToArray();
                                }
                            }
                        }
                    }
                }
            }
            // This point is reached only when the curve type or the tables do not qualify.
            return new byte[] { };
        }

        /// <summary>
        /// Point markers are hidden when the points would take more than a tenth of the width. At
        /// width 225, 7 points need 21 px and are shown, while 8 points need 24 px and exceed 22.5,
        /// so they are hidden. Font size, tick spacing and point size are fixed here.
        /// </summary>
        private static Stream GenerateCurvePicture(double[] xValues, double[] yValues, string xLabel, string yLabel, double adjustment0, double adjustment100, int width, int height, int cursorIndex = int.MinValue)
        {
            bool showPoints = true;
            float pointsSize = 3;
            if (xValues.Length * pointsSize > 0.1f * width)
            {
                showPoints = false; // Too little space between points
            }

            var lcDto = new LinearisationCurveDto
            {
                XAxisText = xLabel,
                XAxisValues = xValues,
                YAxisText = yLabel,
                YAxisValues = yValues,
                MinAdjustment = adjustment0,
                MaxAdjustment = adjustment100,
                ShowPoints = showPoints,
                PointsSize = pointsSize,
                FontSize = 10,
                TicksSpacing = 20,
                PictureWidth = width,
                PictureHeight = height
            };

            return SensorDocumentation.GetPicture(PictureType.LinearisationCurve, lcDto, cursorIndex);
        }

        /// <summary>
        /// Counts the leading run of strictly increasing values. For [0, 10, 20, 20, 5] it returns
        /// 3, because an equal value stops the run just like a smaller one. An empty array still
        /// returns 1, and Take(1) on an empty array then yields nothing.
        /// </summary>
        private static int GetPointsCount(double[] yValues)
        {
            // Limited to ascending part (first extreme at curve)
            int pointsCount = 1;
            if (yValues.Length > 1)
            {
                for (int i = 0; i < yValues.Length - 1; i++)
                {
                    if (yValues[i] < yValues[i + 1])
                    {
                        pointsCount++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return pointsCount;
        }
    }
}
