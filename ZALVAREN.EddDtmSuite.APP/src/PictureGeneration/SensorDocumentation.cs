/*
 * Turns sensor data objects into rendered pictures as streams. GetPicture chooses a generator by
 * PictureType: tank drawings, echo curves, linearisation curves, protracted linearisation plots,
 * display-area gauges, or flume images loaded from embedded files. PictureGenerator passes the
 * same stream on for serialization. A static constructor sets up the shared colors and the plot
 * language once, before any generator runs. Every Plotter-based generator copies that language
 * into a new Figure, configures it from the data object, and returns figure.Save. Generators
 * return null when the argument has the wrong type.
 */
using System;
using System.IO;
using System.Linq;
using Zalvaren.App.Core;
using Zalvaren.App.Core.Localization;
using Ioc = Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.Styles;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.PictureGeneration
{
    public static class SensorDocumentation
    {
        /// <summary>
        /// Runs once, before the first member access, so the color fields and _language are ready
        /// before any generator uses them. Nothing is assigned again afterwards, so every figure in
        /// the process uses the same language.
        /// </summary>
        static SensorDocumentation()
        {
            // define predefined colors
            _black = Color.FromRgb(0, 0, 0);
            _green = Color.FromRgb(0, 255, 0);
            _red = Color.FromRgb(255, 0, 0);
            _blue = Color.FromRgb(0, 0, 255);
            _lightGray = Color.FromRgb(211, 211, 211);
            // White with zero alpha, so only the alpha channel matters. Used as the fill for
            // hollow-looking target markers in the echo curve.
            _transparent = Color.FromRgba(255, 255, 255, 0);

            // define language of the generated documentation
            var lang = Ioc.Ioc.Current.GetInstance<ILocalize>()?.GetSupportedCurrentTwoLetterIsoLanguageName();
            // The null-conditional call makes lang null when no ILocalize instance is registered,
            // and null falls to the default branch, like any code other than zh, ja or ko.
            switch (lang)
            {
                case "zh":
                    _language = Plotter.Languages.TraditionalChinese;
                    break;
                case "ja":
                    _language = Plotter.Languages.Japanese;
                    break;
                case "ko":
                    _language = Plotter.Languages.Korean;
                    break;
                default:
                    _language = Plotter.Languages.Default;
                    break;
            }
        }

        /// <summary>
        /// Plot language copied into each new Plotter.Figure. It is set only by the static
        /// constructor.
        /// </summary>
        private static Plotter.Languages _language;

        // ReSharper disable once UnusedMember.Global
        public static string PictureGenerator(PictureType pictureType, object arg)
        {
            // Renders with the default selectedIndex, so a LIN picture made through this path
            // never shows the selected-point line.
            return Fdt1SpecificFunctions.ImageConverter.SerializePicture(GetPicture(pictureType, arg));
        }

        /// <summary>
        /// Dispatches on pictureType and forwards arg unchanged. Each generator checks the runtime
        /// type of arg itself. selectedIndex reaches only the LIN generator, and its default
        /// int.MinValue fails the index range check there.
        /// </summary>
        public static Stream GetPicture(PictureType pictureType, object arg, int selectedIndex = int.MinValue)
        {
            switch (pictureType)
            {
                case PictureType.LIN:
                    return LinPictureGenerator(arg, selectedIndex);
                case PictureType.ProtracLIN:
                    return ProtracLinPictureGenerator(arg);
                case PictureType.DisplayAreasSettings:
                    return DisplayAreasSettingsPictureGenerator(arg);
                case PictureType.ECHO:
                    return EchoCurvePictureGenerator(arg);
                case PictureType.Flume:
                    return FlumePictureGenerator(arg);
                case PictureType.TankSegment:
                    // Tank canvas size depends on the definition type: 1024x1024 by default,
                    // 512x512 for a sphere, and 1024x716 for St or Segment definitions.
                    var pictureWidth = 1024;
                    var pictureHeight = 1024;
                    if (arg is TankDefinitionSphere)
                    {
                        pictureWidth = pictureHeight = 512;
                    }
                    else if (arg is TankDefinitionSt || arg is TankDefinitionSegment)
                    {
                        pictureHeight = 716;
                    }
                    var tankPictGenerator = new TankPictureGenerator(pictureWidth, pictureHeight);
                    // The definition must be set before Render. Highlight is fixed to "adjustment"
                    // for every tank picture made here.
                    tankPictGenerator.SetTankDefinition(arg);
                    tankPictGenerator.Highlight = "adjustment";
                    return tankPictGenerator.Render();
                default:
                    // Any PictureType without a case ends here, so new enum members need a branch
                    // to avoid this exception.
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Loads a prepared image instead of drawing one. A numeric argument is treated as an mcert
        /// id and mapped to a file name. Any other argument's ToString is used directly as the
        /// name.
        /// </summary>
        private static Stream FlumePictureGenerator(object arg)
        {
            string filename;
            int mcertId;
            if (int.TryParse(arg.ToString(), out mcertId))
            {
                filename = McertDefinitions.GetPictureName(mcertId);
            }
            else
            {
                filename = arg.ToString();
            }
            // Covers an mcert id with no picture name as well as an empty argument string, so the
            // lookup is skipped.
            if (string.IsNullOrEmpty(filename))
                return null;
            var stream = CyraRen.DtmXmlsLib.GetStreamOfFile("Pages." + filename);
            // Retries with the name upper-cased when the name as given has no match. If both
            // lookups miss, the null stream is returned.
            if (stream == null)
                stream = CyraRen.DtmXmlsLib.GetStreamOfFile("Pages." + filename.ToUpper());
            return stream;
        }

        /// <summary>
        /// Builds a range gauge picture. All five ranges are copied field by field from the DTO,
        /// each with its own use-color flag and RGB parts. The figure is saved at 1024 by 640 (768
        /// - 128).
        /// </summary>
        private static Stream DisplayAreasSettingsPictureGenerator(object arg)
        {
            if (!(arg is DisplayAreasSettingsDto displayAreasSettingsDto))
                return null;

            var figure = new Plotter.Figure() { Language = _language };
            var rg = figure.RangeGauge;
            rg.RangeMin = displayAreasSettingsDto.RangeMin;
            rg.RangeMax = displayAreasSettingsDto.RangeMax;
            rg.Unit = displayAreasSettingsDto.Unit;
            rg.NumberOfRanges = displayAreasSettingsDto.NumberOfRanges;
            rg.Decimals = displayAreasSettingsDto.Decimals;
            rg.Threshold1 = displayAreasSettingsDto.Threshold1;
            rg.Threshold2 = displayAreasSettingsDto.Threshold2;
            rg.Threshold3 = displayAreasSettingsDto.Threshold3;
            rg.Threshold4 = displayAreasSettingsDto.Threshold4;
            rg.Range1UseColor = displayAreasSettingsDto.Range1UseColor;
            rg.Range1Color_R = displayAreasSettingsDto.Range1Color_R;
            rg.Range1Color_G = displayAreasSettingsDto.Range1Color_G;
            rg.Range1Color_B = displayAreasSettingsDto.Range1Color_B;
            rg.Range2UseColor = displayAreasSettingsDto.Range2UseColor;
            rg.Range2Color_R = displayAreasSettingsDto.Range2Color_R;
            rg.Range2Color_G = displayAreasSettingsDto.Range2Color_G;
            rg.Range2Color_B = displayAreasSettingsDto.Range2Color_B;
            rg.Range3UseColor = displayAreasSettingsDto.Range3UseColor;
            rg.Range3Color_R = displayAreasSettingsDto.Range3Color_R;
            rg.Range3Color_G = displayAreasSettingsDto.Range3Color_G;
            rg.Range3Color_B = displayAreasSettingsDto.Range3Color_B;
            rg.Range4UseColor = displayAreasSettingsDto.Range4UseColor;
            rg.Range4Color_R = displayAreasSettingsDto.Range4Color_R;
            rg.Range4Color_G = displayAreasSettingsDto.Range4Color_G;
            rg.Range4Color_B = displayAreasSettingsDto.Range4Color_B;
            rg.Range5UseColor = displayAreasSettingsDto.Range5UseColor;
            rg.Range5Color_R = displayAreasSettingsDto.Range5Color_R;
            rg.Range5Color_G = displayAreasSettingsDto.Range5Color_G;
            rg.Range5Color_B = displayAreasSettingsDto.Range5Color_B;

            // SKColor.Parse takes the DTO's color string, falling back to a fixed hex color when
            // it is null. An empty or malformed string is not replaced and goes straight to the
            // parser.
            rg.AeraBackgroundColor = SkiaSharp.SKColor.Parse(displayAreasSettingsDto.AeraBackgroundColor ?? "#ffffff");
            // These constants compute to 51.2 for the ring thickness and 30.72 for the label size,
            // fixed for every gauge and independent of the DTO.
            rg.RangeThickness = 32f * 1.6f;
            rg.RangesOutlineColor = SkiaSharp.SKColor.Parse(displayAreasSettingsDto.RangesOutlineColor ?? "#a9a9a9");
            rg.RangesOutlineWidth = 0.5f;
            rg.LabelsColor = SkiaSharp.SKColor.Parse(displayAreasSettingsDto.LabelsColor ?? "#000000");
            rg.ErrorRangeColor = SkiaSharp.SKColor.Parse(displayAreasSettingsDto.ErrorRangeColor ?? "#ff0000");
            rg.ErrorMessageColor = SkiaSharp.SKColor.Parse(displayAreasSettingsDto.ErrorMessageColor ?? "#ff0000");
            rg.MinDrawAngle_deg = displayAreasSettingsDto.MinDrawAngle_deg;
            rg.LabelsSize = 32f * 0.96f;
            // Maps the DTO enum onto the Plotter enum. Any value other than the two named modes,
            // including a later added one, becomes IntegersWithTwoDecimals.
            switch (displayAreasSettingsDto.PercentScale)
            {
                case DisplayAreasSettingsDto.PercentScaleMode.OnlyIntegers:
                    rg.PercentScale = Plotter.RangeGauge.PercentScaleMode.OnlyIntegers;
                    break;
                case DisplayAreasSettingsDto.PercentScaleMode.IntegersWithOneDecimal:
                    rg.PercentScale = Plotter.RangeGauge.PercentScaleMode.IntegersWithOneDecimal;
                    break;
                default:
                    rg.PercentScale = Plotter.RangeGauge.PercentScaleMode.IntegersWithTwoDecimals;
                    break;
            }

            return figure.Save(1024, 768 - 128, 100);
        }

        /// <summary>
        /// Draws the echo curve diagram: axes from the DTO ranges, optional second dB axis, colored
        /// areas, adjustment markers, vertical lines, the curves with marked sections, a legend,
        /// and up to two target-distance markers. The draw order decides which elements end up on
        /// top.
        /// </summary>
        private static Stream EchoCurvePictureGenerator(object arg)
        {
            if (!(arg is EchoCurveDto echoCurveDto))
                return null;

            var figure = new Plotter.Figure() { Language = _language };
            var p = figure.Plot;

            var labelSize = 20;

            double minD = echoCurveDto.MinDistance;
            double maxD = echoCurveDto.MaxDistance;
            double minV = echoCurveDto.MinValue;
            double maxV = echoCurveDto.MaxValue;
            // Value span, used to extend area rectangles beyond the value axis.
            double dV = maxV - minV;

            // x-Axis

            p.XAxis.Set(minD, maxD);
            p.XAxis.ShowValues = true;
            // Tick spacing grows stepwise with the span so the number of ticks stays limited. For
            // example, minD 0 and maxD 7.3 give a span of 7.3, under 10, so the spacing is 1.0. A
            // span of 3 gives 0.5, and any span of 50 or more gives 10.
            if (maxD - minD < 1)
                p.XTicks.FixedSpacing = 0.1;
            else if (maxD - minD < 2)
                p.XTicks.FixedSpacing = 0.2;
            else if (maxD - minD < 5)
                p.XTicks.FixedSpacing = 0.5;
            else if (maxD - minD < 10)
                p.XTicks.FixedSpacing = 1.0;
            else if (maxD - minD < 20)
                p.XTicks.FixedSpacing = 2;
            else if (maxD - minD < 50)
                p.XTicks.FixedSpacing = 5;
            else
                p.XTicks.FixedSpacing = 10;
            p.XLabel(echoCurveDto.DistanceUnit, labelSize);

            // y-Axis 

            p.YAxis.Set(minV, maxV);
            p.YAxis.ShowValues = true;
            // Same ladder as the x-axis, applied to the value span. A range of 0 to 100 falls
            // through to a spacing of 10.
            if (maxV - minV < 1)
                p.YTicks.FixedSpacing = 0.1;
            else if (maxV - minV < 2)
                p.YTicks.FixedSpacing = 0.2;
            else if (maxV - minV < 5)
                p.YTicks.FixedSpacing = 0.5;
            else if (maxV - minV < 10)
                p.YTicks.FixedSpacing = 1.0;
            else if (maxV - minV < 20)
                p.YTicks.FixedSpacing = 2;
            else if (maxV - minV < 50)
                p.YTicks.FixedSpacing = 5;
            else
                p.YTicks.FixedSpacing = 10;

            p.YLabel(echoCurveDto.ValueUnit, labelSize);
            p.HeadlineLabel(echoCurveDto.TimeStamp, labelSize, _black);

            // second axie

            var bSecondAxie = false;
            // One curve flagged for the second axis is enough to switch that axis on. The loop
            // stops at the first match.
            foreach (var curve in echoCurveDto.EchoCurves)
            {
                if (curve.SecondAxie)
                {
                    bSecondAxie = true;
                    break;
                }
            }
            if (bSecondAxie)
            {
                // The second axis has a fixed range of 0 to 120 with ticks every 20, whatever the
                // data. The true argument to YLabel puts the "dB" label on this axis.
                p.Axes2.Y.Set(0, 120);
                p.Axes2.Y.ShowValues = true;
                p.Y2Ticks.FixedSpacing = 20;
                p.YLabel("dB", labelSize, null, true);
            }



            #region areas

            if (echoCurveDto?.Areas != null)
            {
                foreach (var area in echoCurveDto.Areas)
                {
                    // Each area reaches a tenth of the value span past both ends of the y-axis.
                    // With minV 0 and maxV 100 it runs from -10 to 110, so it always fills the
                    // full plot height.
                    p.DrawArea(area.DistanceStart, minV - dV / 10, area.DistanceEnd, maxV + dV / 10, ZalvarenColors.FromHex(area.FrameColor), ZalvarenColors.FromHex(area.BackgroundColor));
                }
            }

            #endregion

            #region adjustment values

            // The 100% mark is drawn as a Line shape and the 0% mark as an Sq1 shape, both at
            // value 0.
            p.DrawShape(echoCurveDto.DistanceAdjust100Percent, 0, labelSize, _black, _black, (int)Plotter.Plottables.Shape.ShapeType.Line);
            p.DrawShape(echoCurveDto.DistanceAdjust0Percent, 0, labelSize, _black, _black, (int)Plotter.Plottables.Shape.ShapeType.Sq1);

            // The text alignment of the two labels swaps when the order of the two adjustment
            // distances swaps, so the result depends on which distance is larger, not on fixed
            // roles.
            if (echoCurveDto.DistanceAdjust100Percent > echoCurveDto.DistanceAdjust0Percent)
            {
                p.DrawText($"  100%  ", echoCurveDto.DistanceAdjust100Percent, Plotter.Plottables.Text.TextPosition.Center, labelSize, SkiaSharp.SKTextAlign.Right, _black);
                p.DrawText($"  0%  ", echoCurveDto.DistanceAdjust0Percent, Plotter.Plottables.Text.TextPosition.Center, labelSize, SkiaSharp.SKTextAlign.Left, _black);
            }
            else
            {
                p.DrawText($"  100%  ", echoCurveDto.DistanceAdjust100Percent, Plotter.Plottables.Text.TextPosition.Center, labelSize, SkiaSharp.SKTextAlign.Left, _black);
                p.DrawText($"  0%  ", echoCurveDto.DistanceAdjust0Percent, Plotter.Plottables.Text.TextPosition.Center, labelSize, SkiaSharp.SKTextAlign.Right, _black);
            }

            #endregion

            #region vertical lines

            if (echoCurveDto?.Lines != null)
            {
                foreach (var line in echoCurveDto.Lines)
                {
                    // The line and its vertical caption share the color parsed from LineColor and
                    // both sit at line.Distance.
                    p.DrawVerticalLine(line.Distance, ZalvarenColors.FromHex(line.LineColor), dashedline: line.DashedLine);
                    p.DrawVerticalText(line.LineText, line.Distance, Plotter.Plottables.Text.TextPosition.Center, labelSize, SkiaSharp.SKTextAlign.Left, ZalvarenColors.FromHex(line.LineColor));
                }
            }

            #endregion

            #region curves

            if (echoCurveDto?.EchoCurves != null)
            {
                foreach (var curve in echoCurveDto.EchoCurves)
                {
                    // A curve needs at least two points in both arrays to be drawn. Shorter curves
                    // are skipped and also get no marked sections.
                    if (curve.Values.Length < 2 || curve.Distances.Length < 2)
                    {
                        continue;
                    }

                    var color = ZalvarenColors.FromHex(curve.CurveColor);
                    // The last argument draws the curve against the second dB axis when it is
                    // flagged.
                    p.DrawCurve(curve.Distances, curve.Values, color, 1.5f, curve.SecondAxie);

                    // MarkedAreaIndex is read as pairs of inclusive start and end indices into the
                    // curve's arrays. For the pair 3 and 7, iCount is 5 and points 3 to 7 are
                    // copied and redrawn in green over the curve.
                    for (int i = 0; i < curve.MarkedAreaIndex.Length; i += 2)
                    {
                        int iFirst = curve.MarkedAreaIndex[i];
                        int iLast = curve.MarkedAreaIndex[i + 1];
                        int iCount = iLast - iFirst + 1;
                        var markedDistances = new double[iCount];
                        var markedValues = new double[iCount];
                        System.Array.Copy(curve.Distances, iFirst, markedDistances, 0, iCount);
                        System.Array.Copy(curve.Values, iFirst, markedValues, 0, iCount);
                        p.DrawCurve(markedDistances, markedValues, _green, 2);

                        // we don't want to process all points of the marked area, here are special characters drawn 
                        p.DrawShape(markedDistances[0], markedValues[0], 6, color, color, (int)Plotter.Plottables.Shape.ShapeType.Asterisk);
                        // Asterisks in the curve's own color mark only the first and last copied
                        // point of each marked section.
                        p.DrawShape(markedDistances[iCount - 1], markedValues[iCount - 1], 6, color, color, (int)Plotter.Plottables.Shape.ShapeType.Asterisk);
                    }
                }
            }

            #endregion

            #region legend

            if (echoCurveDto?.EchoCurves != null)
            {
                // Labels and colors are both reversed, so they stay paired index by index.
                // CurveColor is parsed as a hex integer after the "#" is stripped, so it must be a
                // plain hex color string.
                var labels = echoCurveDto.EchoCurves.Reverse().Select(c => c.CurveText).ToArray();
                var colors = echoCurveDto.EchoCurves.Reverse().Select(c => System.Drawing.Color.FromArgb(int.Parse(c.CurveColor.Replace("#", ""), System.Globalization.NumberStyles.HexNumber))).ToArray();
                p.DrawLegend(labels, colors, labelSize);
            }

            #endregion

            #region target distances

            // display only if valid
            if (echoCurveDto.DistanceStatus != EchoCurveDto.Status.Hidden)
            {
                // Doubled braces survive interpolation as literal braces, so only DistanceFormat
                // is inserted. With "0.00" this gives "   {0}: {1:0.00} {2}   ". Text "Level",
                // value 1.234 and unit "m" then produce "   Level: 1.23 m   ".
                var distanceFormat = $"   {{0}}: {{1:{echoCurveDto.DistanceFormat}}} {{2}}   ";
                Plotter.Plottables.Shape.ShapeType shapeType;
                Color backgroundcolor;
                // Two layouts: when a second distance is visible, both markers and labels are
                // drawn. Otherwise only the first distance is drawn, with a larger marker and the
                // percent value on its own line.
                if (echoCurveDto.Distance2Status != EchoCurveDto.Status.Hidden)
                {
                    // Valid gives a filled square with a black fill. Invalid and Expired give a
                    // filled triangle with a transparent fill. Any other status gives a filled
                    // square with a transparent fill.
                    switch (echoCurveDto.DistanceStatus)
                    {
                        case EchoCurveDto.Status.Valid:
                            backgroundcolor = _black;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Sq1Full;
                            break;

                        case EchoCurveDto.Status.Invalid:
                            backgroundcolor = _transparent;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Triangle1Full;
                            break;

                        case EchoCurveDto.Status.Expired:
                            backgroundcolor = _transparent;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Triangle1Full;
                            break;

                        default:
                            backgroundcolor = _transparent;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Sq1Full;
                            break;
                    }

                    // the first distance has always a line to the bottom axle
                    p.DrawShapeOnFrame(echoCurveDto.DistanceValue, 0, labelSize, _black, backgroundcolor, (int)shapeType);

                    // the label is positioned centered left or right from the point
                    var labelTextAlign = SkiaSharp.SKTextAlign.Left;
                    // The label goes to the right-aligned side once the distance passes the middle
                    // of the x-range. For minD 0 and maxD 10 the middle is 5, so 6.2 is aligned
                    // Right and 4 is aligned Left.
                    if (echoCurveDto.DistanceValue > minD + (maxD - minD) / 2)
                    {
                        labelTextAlign = SkiaSharp.SKTextAlign.Right;
                    }
                    var details = string.Format(distanceFormat, echoCurveDto.DistanceText, echoCurveDto.DistanceValue, echoCurveDto.DistanceUnit);
                    if (echoCurveDto.DistancePercentVisible)
                    {
                        // {3:00} pads the percent value to at least two integer digits, so 7.4
                        // shows as "07".
                        var detailsFormat = $"   {{0}}: {{1:{echoCurveDto.DistanceFormat}}} {{2}}; {{3:00}} %   ";
                        details = string.Format(detailsFormat, echoCurveDto.DistanceText, echoCurveDto.DistanceValue, echoCurveDto.DistanceUnit, echoCurveDto.DistancePercentValue);
                    }
                    // Both labels use AboveCenter. The leading newline here and the trailing
                    // newline on the second label place the two texts on different lines.
                    p.DrawTextOnFrame("\n" + details,
                        echoCurveDto.DistanceValue, Plotter.Plottables.Text.TextPosition.AboveCenter, labelSize, labelTextAlign, _black);


                    // Same status-to-shape mapping as the first distance, applied to the second
                    // status.
                    switch (echoCurveDto.Distance2Status)
                    {
                        case EchoCurveDto.Status.Valid:
                            backgroundcolor = _black;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Sq1Full;
                            break;

                        case EchoCurveDto.Status.Invalid:
                            backgroundcolor = _transparent;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Triangle1Full;
                            break;

                        case EchoCurveDto.Status.Expired:
                            backgroundcolor = _transparent;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Triangle1Full;
                            break;

                        default:
                            backgroundcolor = _transparent;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Sq1Full;
                            break;
                    }


                    // the secondary distance not always has a line to the axle
                    p.DrawShapeOnFrame(echoCurveDto.Distance2Value, 25, labelSize, _black, backgroundcolor, (int)shapeType);

                    labelTextAlign = SkiaSharp.SKTextAlign.Left;
                    if (echoCurveDto.Distance2Value > minD + (maxD - minD) / 2)
                    {
                        labelTextAlign = SkiaSharp.SKTextAlign.Right;
                    }

                    details = string.Format(distanceFormat, echoCurveDto.Distance2Text, echoCurveDto.Distance2Value, echoCurveDto.DistanceUnit);
                    // The second distance uses its own visibility flag and percent value but
                    // shares DistanceFormat and DistanceUnit with the first.
                    if (echoCurveDto.DistancePercent2Visible)
                    {
                        var detailsFormat = $"   {{0}}: {{1:{echoCurveDto.DistanceFormat}}} {{2}}; {{3:00}} %   ";
                        details = string.Format(detailsFormat, echoCurveDto.Distance2Text, echoCurveDto.Distance2Value, echoCurveDto.DistanceUnit, echoCurveDto.DistancePercent2Value);
                    }
                    p.DrawTextOnFrame(details + "\n",
                        echoCurveDto.Distance2Value, Plotter.Plottables.Text.TextPosition.AboveCenter, labelSize, labelTextAlign, _black);
                }
                else
                {
                    switch (echoCurveDto.DistanceStatus)
                    {
                        case EchoCurveDto.Status.Valid:
                            backgroundcolor = _black;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Sq1Full;
                            break;

                        case EchoCurveDto.Status.Invalid:
                            backgroundcolor = _transparent;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Triangle1Full;
                            break;

                        case EchoCurveDto.Status.Expired:
                            backgroundcolor = _transparent;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Triangle1Full;
                            break;

                        default:
                            backgroundcolor = _transparent;
                            shapeType = Plotter.Plottables.Shape.ShapeType.Sq1Full;
                            break;
                    }

                    // With only one distance the marker is drawn at labelSize + 5, which is 25.
                    p.DrawShapeOnFrame(echoCurveDto.DistanceValue, 0, labelSize + 5, _black, backgroundcolor, (int)shapeType);

                    // the label is positioned centered left or right from the point
                    var labelTextAlign = SkiaSharp.SKTextAlign.Left;
                    if (echoCurveDto.DistanceValue > minD + (maxD - minD) / 2)
                    {
                        labelTextAlign = SkiaSharp.SKTextAlign.Right;
                    }
                    var details = string.Format(distanceFormat, echoCurveDto.DistanceText, echoCurveDto.DistanceValue, echoCurveDto.DistanceUnit);

                    if (echoCurveDto.DistancePercentVisible)
                    {
                        // Argument {4}, the percent caption, is placed before {3} on a second
                        // line, so the percent gets its own labeled row under the distance.
                        var detailsFormat = $"   {{0}}: {{1:{echoCurveDto.DistanceFormat}}} {{2}}   \n   {{4}}: {{3:00}} %   ";
                        details = string.Format(detailsFormat, echoCurveDto.DistanceText, echoCurveDto.DistanceValue, echoCurveDto.DistanceUnit, echoCurveDto.DistancePercentValue, echoCurveDto.DistancePercentText);
                    }

                    p.DrawTextOnFrame(details, echoCurveDto.DistanceValue, Plotter.Plottables.Text.TextPosition.AboveCenter, labelSize, labelTextAlign, _black);
                }
            }

            #endregion

            return figure.Save(1024, 768, 100);
        }

        #region LIN
        /// <summary>
        /// Draws a linearisation curve on fixed 0 to 100 axes, shades the parts outside the
        /// adjustment limits, and can mark one selected point. The DTO supplies tick spacing, font
        /// size, point style and picture size.
        /// </summary>
        private static Stream LinPictureGenerator(object arg, int selectedIndex = int.MinValue)
        {
            if (!(arg is LinearisationCurveDto linearisationCurveDto))
                return null;
            var figure = new Plotter.Figure() { Language = _language };
            var p = figure.Plot;
            p.SetAxes(0, 100, 0, 100);
            p.XTicks.FixedSpacing = linearisationCurveDto.TicksSpacing;
            p.YTicks.FixedSpacing = linearisationCurveDto.TicksSpacing;
            p.XLabel(linearisationCurveDto.XAxisText, linearisationCurveDto.FontSize);
            p.YLabel(linearisationCurveDto.YAxisText, linearisationCurveDto.FontSize);
            p.TextPadding_px = 10;
            p.AxesLabelsMargin_px = 5;

            // Kennlinie
            p.DrawCurve(linearisationCurveDto.XAxisValues, linearisationCurveDto.YAxisValues, _red, 2.0f, false, linearisationCurveDto.ShowPoints, linearisationCurveDto.PointsSize);

            // Einstellbereichsbegrenzung
            var lightGrey30Percent = _lightGray.MultiplyAlpha(0.3);
            // double.Equals treats NaN as equal to NaN, unlike ==, so a NaN limit skips its shaded
            // area.
            if (!linearisationCurveDto.MinAdjustment.Equals(Double.NaN))
                p.DrawArea(0, 0, linearisationCurveDto.MinAdjustment, 100, lightGrey30Percent, lightGrey30Percent);
            if (!linearisationCurveDto.MaxAdjustment.Equals(Double.NaN))
                p.DrawArea(linearisationCurveDto.MaxAdjustment, 0, 100, 100, lightGrey30Percent, lightGrey30Percent);

            // try to show the currently selected point as vertical line
            if (selectedIndex >= 0 && selectedIndex < linearisationCurveDto.XAxisValues.Length)
            {
                var blue90Percent = _blue.MultiplyAlpha(0.9);
                var position = linearisationCurveDto.XAxisValues[selectedIndex];
                p.DrawLine(position, 0, position, 100, blue90Percent);
            }

            // Unlike the other generators, the output size comes from the DTO.
            return figure.Save(linearisationCurveDto.PictureWidth, linearisationCurveDto.PictureHeight, 100);
        }
        #endregion

        #region Protracted LIN
        /// <summary>
        /// Plots a regression curve with crosses at the linearisation points and optional status
        /// text. Both axes are scaled from the DTO's min and max values.
        /// </summary>
        private static Stream ProtracLinPictureGenerator(object arg)
        {
            if (!(arg is ProtracLinearisationCurveDto tplLinearisationCurveDto))
                return null;
            var figure = new Plotter.Figure() { Language = _language };

            var p = figure.Plot;
            p.TextPadding_px = 10;
            p.SetAxes(tplLinearisationCurveDto.XMin, tplLinearisationCurveDto.XMax, tplLinearisationCurveDto.YMin, tplLinearisationCurveDto.YMax);
            // Spacing is a tenth of each span, so there are always ten intervals. XMin 0 and XMax
            // 50 give ticks every 5.
            p.XTicks.FixedSpacing = (tplLinearisationCurveDto.XMax - tplLinearisationCurveDto.XMin) / 10;
            p.YTicks.FixedSpacing = (tplLinearisationCurveDto.YMax - tplLinearisationCurveDto.YMin) / 10;
            p.XLabel(tplLinearisationCurveDto.XAxisText, 24);
            p.YLabel(tplLinearisationCurveDto.YAxisText, 24);

            // draw temporary linearization curve
            p.DrawCurve(tplLinearisationCurveDto.RegressionCurveXValues, tplLinearisationCurveDto.RegressionCurveYValues, _red);

            // draw linearizion points
            for (int i = 0; i < tplLinearisationCurveDto.LinearizationPointsXValues.Length; i++)
            {
                // The loop runs over the X array and indexes the Y array with the same i, so the Y
                // array must be at least as long.
                p.DrawShape(tplLinearisationCurveDto.LinearizationPointsXValues[i], tplLinearisationCurveDto.LinearizationPointsYValues[i], 6, _red, _red, (int)Plotter.Plottables.Shape.ShapeType.Cross);
            }

            // draw information with some colored text
            if (!string.IsNullOrEmpty(tplLinearisationCurveDto.CorrelationStatusText))
            {
                // Red text of size 32 anchored at XMin and left-aligned. It is drawn only when the
                // status text is non-empty.
                p.DrawTextOnFrame(tplLinearisationCurveDto.CorrelationStatusText, tplLinearisationCurveDto.XMin, Plotter.Plottables.Text.TextPosition.Center, 32, SkiaSharp.SKTextAlign.Left, _red);
            }
            return figure.Save(1024, 768, 100);
        }
        #endregion

        #region standard colors
        /// <summary>
        /// Shared color fields, assigned only in the static constructor.
        /// </summary>
        private static Color _black;
        private static Color _red;
        private static Color _green;
        private static Color _blue;
        private static Color _lightGray;
        private static Color _transparent;
        #endregion
    }
}
