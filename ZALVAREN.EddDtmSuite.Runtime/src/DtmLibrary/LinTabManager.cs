using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>A point of a linearisation table: level X and volume Y.</summary>
    public class LinPoint
    {
        public LinPoint(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }
    }

    public class LinPoints : List<LinPoint>
    {
    }

    public partial class LinTable
    {
        public LinTable()
        {
            this.Pts = new LinPoints();
        }

        public LinPoints Pts { get; private set; }
    }

    /// <summary>
    /// The linearisation assistant's view of a vessel: its height, the socket above it, the levels
    /// of the 0 % and 100 % adjustment and the scaling. The percent table holds level and volume
    /// in percent of the vessel; the scaled table the same points as height and the vessel's volume.
    /// </summary>
    public class LinTabManager
    {
        public LinTabManager()
        {
            this.PercentTable = new LinTable();
            this.ScaledTable = new LinTable();
        }

        public LinTable PercentTable { get; private set; }

        public LinTable ScaledTable { get; private set; }

        public float VesselH { get; set; }

        /// <summary>Distance from the sensor's zero point to the vessel top.</summary>
        public float SocketH { get; set; }

        private float adj0Height;
        private float adj100Height;
        private float? adjDist0;
        private float? adjDist100;

        /// <summary>Level (from the bottom) of the 0 % adjustment; from AdjDist0 when that was set last.</summary>
        public float Adj0Height
        {
            get { return this.adjDist0.HasValue ? this.MaxDistance - this.adjDist0.Value : this.adj0Height; }
            set { this.adj0Height = value; this.adjDist0 = null; }
        }

        /// <summary>Level (from the bottom) of the 100 % adjustment; from AdjDist100 when that was set last.</summary>
        public float Adj100Height
        {
            get { return this.adjDist100.HasValue ? this.MaxDistance - this.adjDist100.Value : this.adj100Height; }
            set { this.adj100Height = value; this.adjDist100 = null; }
        }

        /// <summary>Distance from the sensor's zero point of the 0 % adjustment.</summary>
        public float AdjDist0
        {
            get { return this.MaxDistance - this.Adj0Height; }
            set { this.adjDist0 = value; }
        }

        /// <summary>Distance from the sensor's zero point of the 100 % adjustment.</summary>
        public float AdjDist100
        {
            get { return this.MaxDistance - this.Adj100Height; }
            set { this.adjDist100 = value; }
        }

        /// <summary>Largest distance the sensor measures: socket plus vessel height.</summary>
        public float MaxDistance
        {
            get { return this.SocketH + this.VesselH; }
        }

        public float Scale0 { get; set; }

        public float Scale100 { get; set; }

        public int ScalingUnit { get; set; }

        public int ScalingFormat { get; set; }

        /// <summary>The scaled volume of the full vessel.</summary>
        public float VesselVol
        {
            get { return this.GetDisplayedScaled(100f); }
        }

        /// <summary>Point i of the table, level and volume in percent of the vessel.</summary>
        public void InitPercentTablePoint(float x, float y, int i)
        {
            while (this.PercentTable.Pts.Count <= i)
            {
                this.PercentTable.Pts.Add(new LinPoint(0f, 0f));
            }
            this.PercentTable.Pts[i].X = x;
            this.PercentTable.Pts[i].Y = y;
        }

        /// <summary>The percent table as heights and the vessel's volumes (percent of VesselVol).</summary>
        public void CalculateToScaledTank()
        {
            this.ScaledTable.Pts.Clear();
            foreach (LinPoint point in this.PercentTable.Pts)
            {
                this.ScaledTable.Pts.Add(new LinPoint(this.GetDisplayedHeight(point.X), point.Y / 100f * this.VesselVol));
            }
        }

        /// <summary>Height of the level pc (percent of the vessel).</summary>
        public float GetDisplayedHeight(float pc)
        {
            return pc / 100f * this.VesselH;
        }

        /// <summary>The level pc in percent of the adjustment (0 % at Adj0Height, 100 % at Adj100Height).</summary>
        public float GetDisplayedPercent(float pc)
        {
            float span = this.Adj100Height - this.Adj0Height;
            return span == 0f ? 0f : (this.GetDisplayedHeight(pc) - this.Adj0Height) / span * 100f;
        }

        /// <summary>The volume at level pc in percent of the volume between the adjustment levels.</summary>
        public float GetDisplayedLinPercent(float pc)
        {
            float volume0 = this.VolumeAt(this.HeightPercent(this.Adj0Height));
            float volume100 = this.VolumeAt(this.HeightPercent(this.Adj100Height));
            return volume100 == volume0 ? 0f : (this.VolumeAt(pc) - volume0) / (volume100 - volume0) * 100f;
        }

        /// <summary>The volume at level pc in the scaling (Scale0 at 0 %, Scale100 at 100 %).</summary>
        public float GetDisplayedScaled(float pc)
        {
            return this.Scale0 + this.GetDisplayedLinPercent(pc) / 100f * (this.Scale100 - this.Scale0);
        }

        /// <summary>
        /// New adjustment: the distance maxDistance (socket plus vessel) and the levels of 0 % and 100 %.
        /// </summary>
        public void ChangeHeight(float maxDistance, float adj0Height, float adj100Height)
        {
            this.VesselH = maxDistance - this.SocketH;
            this.Adj0Height = adj0Height;
            this.Adj100Height = adj100Height;
            this.CalculateToScaledTank();
        }

        /// <summary>
        /// Height of the sensor's zero point above the vessel top for a socket of socketLength at
        /// socketPosition along a vessel inclined by angle degrees.
        /// </summary>
        public static double CalculateVirtualSocketHeight(double socketPosition, double socketLength, double angle)
        {
            return socketLength + socketPosition * Math.Sin(angle * Math.PI / 180.0);
        }

        /// <summary>The inverse of CalculateVirtualSocketHeight: the socket length of a virtual socket height.</summary>
        public static double CalculatePhysicalSocketHeight(double virtualSocketHeight, double socketPosition, double angle)
        {
            return virtualSocketHeight - socketPosition * Math.Sin(angle * Math.PI / 180.0);
        }

        private float HeightPercent(float height)
        {
            return this.VesselH == 0f ? 0f : height / this.VesselH * 100f;
        }

        /// <summary>The volume percent at level pc, interpolated in the percent table (linear without one).</summary>
        private float VolumeAt(float pc)
        {
            LinPoints points = this.PercentTable.Pts;
            if (points.Count < 2)
            {
                return pc;
            }
            for (int i = 1; i < points.Count; i++)
            {
                if (pc <= points[i].X || i == points.Count - 1)
                {
                    LinPoint a = points[i - 1];
                    LinPoint b = points[i];
                    return b.X == a.X ? b.Y : a.Y + (pc - a.X) / (b.X - a.X) * (b.Y - a.Y);
                }
            }
            return points[points.Count - 1].Y;
        }
    }

    /// <summary>The pressure transmitter's manager, which names the adjustment heights AdjHeight0/100.</summary>
    public class LinTabManagerBar : LinTabManager
    {
        public float AdjHeight0
        {
            get { return this.Adj0Height; }
            set { this.Adj0Height = value; }
        }

        public float AdjHeight100
        {
            get { return this.Adj100Height; }
            set { this.Adj100Height = value; }
        }

        public float Adj0FromVesselBottom
        {
            get { return this.Adj0Height; }
        }

        public float Adj100FromVesselBottom
        {
            get { return this.Adj100Height; }
        }
    }
}
