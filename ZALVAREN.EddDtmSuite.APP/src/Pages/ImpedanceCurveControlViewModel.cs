/*
 * Holds the view state for an impedance curve chart: localized labels, visibility flags, the
 * latest curve snapshot and the scale and offset that map data values to pixels on each axis. The
 * view pushes in its size (GraphWidth, GraphHeight, GraphLeftSpace) and taps, and those setters,
 * like MinX/MaxX/MinY/MaxY and UnZoom, recompute the scale and offset per axis. The scale,
 * temporary scale and offset setters clamp their values so the data range keeps filling the
 * drawing area. Because the offset bounds use the draw scale, an axis's scale is always set before
 * its offset. Redraws are requested through ViewAreaChanged, and new data arriving through
 * CurveUpdate is announced through NewData.
 */
using System;
using System.ComponentModel;
using ZALVAREN.APP.ServiceInterface;
using NGraphics;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Mvvm Viewmodel für <see cref="ImpedanceCurveControl"/> zur Anzeige der UdCurve
    /// </summary>
    internal class ImpedanceCurveControlViewModel : IZoomableCurveControlViewModel, INotifyPropertyChanged
    {


        /// <summary>
        /// Aktuell gültige Auflösung des Gerätes in Pixel/mm
        /// </summary>
        public double ResolutionDeviceFactor { get; internal set; }


        /// <summary>
        /// VM-Property änderung
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// VM-Property einzeln senden
        /// </summary>
        public void SendPropertyChanged(string property)
        {
            // With no subscriber attached, nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }


        /// <summary>
        /// Legendenfarben bzw. Kurventext sichtbar
        /// </summary>
        public bool LegendeVisible { get; set; }



        /// <summary>
        /// Schaltpunkt1 sichtbar
        /// </summary>
        public bool Switch1AdjustmentVisible { get; set; }


        /// <summary>
        /// Schaltpunkt2 sichtbar
        /// </summary>
        public bool Switch2AdjustmentVisible { get; set; }

        /// <summary>
        /// Kurvenname
        /// </summary>
        public string CurveText { get; set; }

        /// <summary>
        /// Text 1. Schaltpunkt
        /// </summary>
        public string Switch1AdjustmentText { get; set; }

        /// <summary>
        /// Text 2. Schaltpunkt
        /// </summary>
        public string Switch2AdjustmentText { get; set; }

        /// <summary>
        /// Localized label texts, all filled once in the constructor from the diagnosis service.
        /// </summary>
        public string Medium1Text { get; set; }
        public string Medium2Text { get; set; }
        public string HystereseText { get; set; }
        public string FreeText { get; set; }
        public string CoveredText { get; set; }
        public string FoamText { get; set; }
        public string AmplitudeText { get; set; }
        public string FrequenceText { get; set; }
        /// <summary>
        /// Chooses the output mode of switch point 2 when its adjustment is visible, otherwise that
        /// of switch point 1. Mode 1 gives FreeText, and any other value gives CoveredText. This
        /// includes a missing CurveData or Application, because the null-conditional comparison
        /// with 1 is then false.
        /// </summary>
        public string BevoreSwitchPointText => Switch2AdjustmentVisible ? (CurveData?.Application?.OutputMode2 == 1 ? FreeText : CoveredText) : (CurveData?.Application?.OutputMode1 == 1 ? FreeText : CoveredText);
        /// <summary>
        /// Uses the same mode selection as BevoreSwitchPointText. Mode 1 gives CoveredText, and
        /// every other case, including missing data, gives HystereseText.
        /// </summary>
        public string WithinSwitchPointText => Switch2AdjustmentVisible ? (CurveData?.Application?.OutputMode2 == 1 ? CoveredText : HystereseText) : (CurveData?.Application?.OutputMode1 == 1 ? CoveredText : HystereseText);
        public string AfterSwitchPointText => FreeText;

        /// <summary>
        /// Evento um die View zum Re-Draw zu veranlassen
        /// </summary>
        public event EventHandler FireInvalidateSurface;

        /// <summary>
        /// Source of the localized strings read in the constructor.
        /// </summary>
        readonly ZALVAREN.APP.ServiceInterface.IDiagnosis dm;
        /// <summary>
        /// Set only at the end of the constructor. Until then ViewAreaChanged and NewData are not
        /// invoked, so setting properties during construction triggers no redraw.
        /// </summary>
        bool isInitialized = false;
        /// <summary>
        /// Upper bounds for ZoomScaleX * ZoomScaleXTemp and ZoomScaleY * ZoomScaleYTemp, refreshed
        /// by CalculateMaxZoomScale.
        /// </summary>
        double maxZoomScaleX;
        double maxZoomScaleY;

        public ImpedanceCurveControlViewModel(ZALVAREN.APP.ServiceInterface.IDiagnosis dm)
        {
            this.dm = dm;

            // GraphWidth and GraphHeight are still 0 here, so these setters store the values
            // without clamping. MinX = 0 only matches the default field, and MaxX = 100 only
            // stores the value, because no graph size is known yet.
            ZoomScaleXTemp = 1;
            ZoomScaleYTemp = 1;
            // Y bounds are written to the fields directly, skipping the setters that would
            // recompute ZoomScaleY and OffsetY.
            MinYValue = 0;
            MaxYValue = 100;
            MinX = 0;
            MaxX = 100;
            LegendeVisible = true;
            Switch1AdjustmentVisible = true;
            Switch2AdjustmentVisible = false;
            CurveText = dm.GetLocalizedText("DevA_sId_171103_143222");// Füllstand m
            Switch1AdjustmentText = dm.GetLocalizedText("11038");// Schaltpunkt 1
            Switch2AdjustmentText = dm.GetLocalizedText("DevB_sId_160502_140621");// Schaltpunkt 2
            Medium1Text = dm.GetLocalizedText("devC_sId_181108_170527");// Produkterkennung 1
            Medium2Text = dm.GetLocalizedText("devC_sId_181108_170553");// Produkterkennung 2 
            HystereseText = dm.GetLocalizedText("DevB_sId_160509_161216");// Hysterese
            FreeText = dm.GetLocalizedText("DevB_sId_160504_140722");// Frei
            CoveredText = dm.GetLocalizedText("DevB_sId_160504_140715");// Bedeckt
            FoamText = dm.GetLocalizedText("devC_sId_181108_170618"); // Schaumerkennung
            AmplitudeText = dm.GetLocalizedText("2706");// Amplitude in db
            FrequenceText = dm.GetLocalizedText("devB_sId_350");// Frequenzverdrift in kHz
            ResolutionDeviceFactor = 1.0; // Standard (Fall 3.1 bzw. 4.0-ER), Diagnose wird normaler Weise nur bei MDA Geräten angezeigt

            isInitialized = true;
        }

        /// <summary>
        /// Lets the view request a redraw without changing any state.
        /// </summary>
        public void SendViewAreaChanged()
        {
            if (!isInitialized) return;
            ViewAreaChanged?.Invoke();
        }

        public double GraphWidth
        {
            get
            {
                return GraphWidthValue;
            }
            set
            {
                // Changes below 0.0001 pixels are ignored, so repeated layout passes with the same
                // size do nothing.
                if (Math.Abs(GraphWidthValue - value) > 0.0001)
                {
                    double OldValue = GraphWidthValue;
                    GraphWidthValue = value;

                    // A previous width below 1 means no usable size was known yet, so the axis is
                    // fitted to the data. For example, width 400 with MinX 0 and MaxX 100 gives
                    // ZoomScaleX 4 and OffsetX 0.
                    if (Math.Abs(OldValue) < 1)
                    {
                        ZoomScaleX = value / (MaxXValue - MinXValue);
                        OffsetX = -ZoomScaleX * MinX;
                        CalculateMaxZoomScale();
                    }
                    else
                    {
                        // A scale near zero cannot be rescaled proportionally, so both axes are
                        // reset to fit the new size.
                        if (Math.Abs(ZoomScaleX) < 0.00001)
                        {
                            UnZoom();
                        }
                        else
                        {
                            // Keeps the zoom and pan proportional to the new width. For example,
                            // going from 400 to 800 turns ZoomScaleX 4 into 8 and OffsetX -100
                            // into -200. GraphWidthValue is already updated, so the ZoomScaleX
                            // lower bound uses the new width.
                            ZoomScaleX = ZoomScaleX / OldValue * value;
                            OffsetX = OffsetX / OldValue * value;
                            CalculateMaxZoomScale();
                        }
                    }

                }
            }
        }
        double GraphWidthValue;

        public double GraphHeight
        {
            get
            {
                return GraphHeightValue;
            }
            set
            {
                // Mirrors the GraphWidth logic for the Y axis: fit on the first real size, reset
                // when the scale is near zero, otherwise scale zoom and offset by new/old height.
                if (Math.Abs(GraphHeightValue - value) > 0.0001)
                {
                    double OldValue = GraphHeightValue;
                    GraphHeightValue = value;
                    if (Math.Abs(OldValue) < 1)
                    {
                        ZoomScaleY = value / (MaxYValue - MinYValue);
                        OffsetY = ZoomScaleY * -MinY;
                        CalculateMaxZoomScale();
                    }
                    else
                    {
                        if (Math.Abs(ZoomScaleY) < 0.00001)
                        {
                            UnZoom();
                        }
                        else
                        {
                            ZoomScaleY = ZoomScaleY / OldValue * value;
                            OffsetY = OffsetY / OldValue * value;
                            CalculateMaxZoomScale();
                        }
                    }
                }
            }
        }
        double GraphHeightValue;


        /// <summary>
        /// Sichtbarkeit des ImpedancePointData
        /// </summary>
        public bool ImpedanceDataVisible
        {
            get
            {
                return ImpedanceDataVisibleValue;
            }
            set
            {
                // Wert hier sofort setzen um doppelte oder falsche Aufrufe aus MdaServices zu verhindern
                if (ImpedanceDataVisibleValue == value) return;
                // The value is stored before the initialization check, so a change made during
                // construction is kept but causes no redraw.
                ImpedanceDataVisibleValue = value;
                if (!isInitialized) return;

                ViewAreaChanged?.Invoke();
            }
        }
        bool ImpedanceDataVisibleValue;


        /// <summary>
        /// Aufruf (von der View), wenn auf einen Punkt nahe Distance gedrückt wurde
        /// </summary>
        internal void ShowOrHideImpedancePointDataAtDistance(Point point)
        {
            // The hit test is strict. A tap exactly on the rectangle's edge counts as outside and
            // therefore shows the data instead of hiding it.
            if (ImpedanceDataVisible && point.X > ImpedanceDataRect.Left && point.X < ImpedanceDataRect.Right && point.Y > ImpedanceDataRect.Top && point.Y < ImpedanceDataRect.Bottom)
            {
                ImpedanceDataVisible = false;
                // The rectangle is reset to its default while hidden, so a later tap cannot match
                // a stale area.
                ImpedanceDataRect = new Rect();
            }
            else
            {
                ImpedanceDataVisible = true;
            }

            if (!isInitialized) return;
            ViewAreaChanged?.Invoke();
        }

        /// <summary>
        /// Area where the view last drew the point data, read by
        /// ShowOrHideImpedancePointDataAtDistance for hit testing.
        /// </summary>
        public Rect ImpedanceDataRect { get; set; }

        public double GraphLeftSpace
        {
            get
            {
                return GraphLeftSpaceValue;
            }
            set
            {
                if (Math.Abs(GraphLeftSpaceValue - value) > 0.0001)
                {
                    // The stored value is still below 1 on the first real assignment, which fits
                    // the X axis as value / (MaxX - MinX). Later changes scale ZoomScaleX by
                    // old/new space, so a larger margin shrinks the scale. The ZoomScaleX setter
                    // still applies its lower bound afterwards.
                    if (Math.Abs(GraphLeftSpaceValue) < 1)
                    {
                        ZoomScaleX = value / (MaxXValue - MinXValue);
                        OffsetX = -ZoomScaleX * MinX;
                    }
                    else
                    {
                        ZoomScaleX = ZoomScaleX * GraphLeftSpaceValue / value;
                    }
                    CalculateMaxZoomScale();
                    // The field is updated last because the branch above needs the old value.
                    GraphLeftSpaceValue = value;
                }
            }
        }
        double GraphLeftSpaceValue;

        /// <summary>
        /// Temporärer ZoomScaleX-Faktor
        /// </summary>
        public double ZoomScaleXTemp
        {
            get
            {
                return ZoomScaleXTempValue;
            }
            set
            {
                double NewValue = value;

                // Without a known width, any factor is accepted unchanged.
                if (GraphWidth > 1)
                {
                    // The product ZoomScaleX * factor is bounded below by the fit scale and above
                    // by maxZoomScaleX. With width 400, range 100 and ZoomScaleX 4, a factor of
                    // 0.5 is raised to 1 and a factor of 200 is lowered to 400 / 4 = 100.
                    if ((ZoomScaleX * NewValue) < GraphWidth / (MaxXValue - MinXValue))
                    {
                        NewValue = (GraphWidth / (MaxXValue - MinXValue)) / ZoomScaleX;
                    }
                    if ((ZoomScaleX * NewValue) > maxZoomScaleX)
                    {
                        NewValue = maxZoomScaleX / ZoomScaleX;
                    }
                }

                if (ZoomScaleXTempValue == NewValue) return;
                ZoomScaleXTempValue = NewValue;
            }
        }

        double ZoomScaleXTempValue;

        /// <summary>
        /// Temporärer ZoomScaleY-Faktor
        /// </summary>
        public double ZoomScaleYTemp
        {
            get
            {
                return ZoomScaleYTempValue;
            }
            set
            {
                double NewValue = value;

                // Same clamping as ZoomScaleXTemp, applied with the graph height, the Y range and
                // maxZoomScaleY.
                if (GraphHeight > 1)
                {
                    if (ZoomScaleY * NewValue < GraphHeight / (MaxYValue - MinYValue))
                    {
                        NewValue = (GraphHeight / (MaxYValue - MinYValue)) / ZoomScaleY;
                    }
                    if ((ZoomScaleY * NewValue) > maxZoomScaleY)
                    {
                        NewValue = maxZoomScaleY / ZoomScaleY;
                    }
                }

                if (ZoomScaleYTempValue == NewValue) return;
                ZoomScaleYTempValue = NewValue;
            }
        }

        double ZoomScaleYTempValue;


        public double ZoomScaleX
        {
            get
            {
                return ZoomScaleXValue;
            }
            set
            {
                double NewValue = value;

                // The scale cannot drop below the one that fits MinX..MaxX into the width, so
                // zooming out never shows empty space beside the data. Once the width is set, 0 or
                // a negative value is raised to this minimum.
                if (GraphWidthValue > 1)
                {
                    if (NewValue < GraphWidthValue / (MaxXValue - MinXValue))
                    {
                        NewValue = GraphWidthValue / (MaxXValue - MinXValue);
                    }
                }
                if (ZoomScaleXValue == NewValue) return;
                ZoomScaleXValue = NewValue;
            }
        }

        double ZoomScaleXValue;


        public double ZoomScaleY
        {
            get
            {
                return ZoomScaleYValue;
            }
            set
            {
                double NewValue = value;

                // Same lower bound as ZoomScaleX, using the height and the Y range.
                if (GraphHeightValue > 1)
                {
                    if ((NewValue) < (GraphHeightValue / (MaxYValue - MinYValue)))
                    {
                        NewValue = GraphHeightValue / (MaxYValue - MinYValue);
                    }
                }

                if (ZoomScaleYValue == NewValue) return;
                ZoomScaleYValue = NewValue;
            }
        }

        double ZoomScaleYValue;


        /// <summary>
        /// Effective horizontal scale: the base scale multiplied by the temporary factor.
        /// </summary>
        public double ZoomScaleXDraw { get { return ZoomScaleX * ZoomScaleXTemp; } }

        public double ZoomScaleYDraw { get { return ZoomScaleY * ZoomScaleYTemp; } }


        public double OffsetX
        {
            get
            {
                return OffsetXValue;
            }
            set
            {
                // The offset is kept in [-(MaxX * drawScale - GraphWidth), -(MinX * drawScale)].
                // With MinX 0, MaxX 100, draw scale 8 and width 400, that range is [-400, 0]. The
                // upper bound is applied last, so it wins if the range is empty because the data
                // is narrower than the width.
                double NewValue = value;
                if (GraphWidth > 1)
                {
                    if (NewValue < -(MaxX * ZoomScaleXDraw - GraphWidth))
                    {
                        NewValue = -(MaxX * ZoomScaleXDraw - GraphWidth);
                    }
                }
                if (NewValue > -(MinX * ZoomScaleXDraw))
                {
                    NewValue = -(MinX * ZoomScaleXDraw);
                }
                if (OffsetXValue == NewValue) return;
                OffsetXValue = NewValue;
            }
        }

        double OffsetXValue;


        public double OffsetY
        {
            get
            {
                return OffsetYValue;
            }
            set
            {
                // Same clamping as OffsetX, using MinY, MaxY, the Y draw scale and the height.
                double NewValue = value;
                if (GraphHeight > 1)
                {
                    if (NewValue < -(MaxY * ZoomScaleYDraw - GraphHeight))
                    {
                        NewValue = -(MaxY * ZoomScaleYDraw - GraphHeight);
                    }
                }
                if (NewValue > -(MinY * ZoomScaleYDraw))
                {
                    NewValue = -(MinY * ZoomScaleYDraw);
                }
                if (OffsetYValue == NewValue) return;
                OffsetYValue = NewValue;
            }
        }
        double OffsetYValue;


        /// <summary>
        /// Abszissenwert des ersten Datenpunkts 
        /// </summary>
        public double MinX
        {
            get
            {
                return MinXValue;
            }
            private set
            {
                // A new range start refits the X axis to the whole range, discarding any zoom or
                // pan, once a width is known.
                if (Math.Abs(MinXValue - value) > 0.0001)
                {
                    MinXValue = value;

                    if (GraphWidth > 0)
                    {
                        ZoomScaleX = (GraphWidth) / (MaxXValue - MinXValue);
                        OffsetX = -ZoomScaleX * (MinXValue);
                    }
                }
            }
        }

        double MinXValue;

        /// <summary>
        /// Abszissenwert des letzten Datenpunkts 
        /// </summary>
        public double MaxX
        {
            get
            {
                return MaxXValue;
            }
            private set
            {
                // Like MinX, changing the range end refits the X axis and drops the current zoom
                // and pan.
                if (Math.Abs(MaxXValue - value) > 0.0001)
                {
                    MaxXValue = value;
                    if (GraphWidth > 0)
                    {
                        ZoomScaleX = (GraphWidth) / (MaxXValue - MinXValue);
                        OffsetX = -ZoomScaleX * (MinXValue);
                    }
                }
            }
        }

        double MaxXValue;

        /// <summary>
        /// Ordinatenwert des ersten Datenpunkts 
        /// </summary>
        public double MinY
        {
            get
            {
                return MinYValue;
            }
            set
            {
                // Changing the Y range start refits the Y axis to the full range, once a height is
                // known.
                if (Math.Abs(MinYValue - value) > 0.0001)
                {
                    MinYValue = value;

                    if (GraphHeight > 0)
                    {
                        ZoomScaleY = (GraphHeight) / (MaxYValue - MinYValue);
                        OffsetY = -ZoomScaleY * (MinYValue);
                    }
                }
            }
        }

        double MinYValue;

        /// <summary>
        /// Ordinatenwert des letzten Datenpunkts 
        /// </summary>
        public double MaxY
        {
            get
            {
                return MaxYValue;
            }
            set
            {
                // Changing the Y range end refits the Y axis in the same way as MinY.
                if (Math.Abs(MaxYValue - value) > 0.0001)
                {
                    MaxYValue = value;
                    if (GraphHeight > 0)
                    {
                        ZoomScaleY = (GraphHeight) / (MaxYValue - MinYValue);
                        OffsetY = -ZoomScaleY * (MinYValue);
                    }
                }
            }
        }

        double MaxYValue;

        /// <summary>
        /// Einheit der Ordinate 
        /// </summary>
        public string YUnit { get; internal set; }

        /// <summary>
        /// UI-Aktion, die beim Empfang neuer Kurvenwerte ausgelöst wird
        /// </summary>
        public Action NewData { get; internal set; }

        /// <summary>
        /// Kurvendaten
        /// </summary>
        public ImpedanceCurveShot CurveData { get; private set; }

        /// <summary>
        /// UnZoom
        /// </summary>
        public void UnZoom()
        {
            // Each axis is fitted to its full data range. MaxX must differ from MinX, and MaxY
            // from MinY, or the division yields an infinite or NaN scale.
            ZoomScaleX = GraphWidth / (MaxX - MinX);
            OffsetX = -ZoomScaleX * MinX;

            ZoomScaleY = GraphHeight / (MaxY - MinY);
            OffsetY = -ZoomScaleY * MinY;
            CalculateMaxZoomScale();

            if (!isInitialized) return;
            ViewAreaChanged?.Invoke();
        }


        /// <summary>
        /// Caps the zoom so one data unit spans at most the full graph width or height. For
        /// example, a width of 400 allows at most 400 pixels per unit on X.
        /// </summary>
        void CalculateMaxZoomScale()
        {
            maxZoomScaleX = GraphWidth / (1);
            maxZoomScaleY = GraphHeight / (1);
        }

        internal void InitializeCurves()
        {

        }

        internal void CurveUpdate(RequestImpedanceCurvesPoint rq)
        {
            // Stored even before initialization, while the NewData callback runs only once
            // initialized.
            CurveData = rq.Data;
            if (!isInitialized) return;
            NewData?.Invoke();
        }

        /// <summary>
        /// Aktion, die einen Re-Draw der Kurve initialisert
        /// </summary>
        public System.Action ViewAreaChanged;
    }
}
