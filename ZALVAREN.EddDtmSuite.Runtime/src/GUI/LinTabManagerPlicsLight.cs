using System;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// The curve table editor of the PLICS light devices (MET-V2). The user edits the scaled table:
    /// height and scaled value (volume, flow, ...). The percent table, which the device takes as its
    /// lin table, follows it: 0 % to 100 % in X from the lowest to the highest point (Adj0Height to
    /// Adj100Height, the adjustment), 0 % to 100 % in Y from 0 to the largest value (Scale100).
    /// VesselH is the height of the sensor's zero point above the height 0, so MaxDistance is the
    /// distance a distance measuring sensor reads at height 0.
    /// </summary>
    public abstract class LinTabManagerPlicsLightBase : LinTabManager
    {
        /// <summary>A new table of the points (heights[i], values[i]); maxHeight is its 100 % height.</summary>
        public void CreateNewTable(float maxHeight, float[] heights, float[] values)
        {
            this.ScaledTable.Pts.Clear();
            for (int i = 0; i < heights.Length && i < values.Length; i++)
            {
                this.ScaledTable.Pts.Add(new LinPoint(heights[i], values[i]));
            }
            this.CalculateToPercentTable(maxHeight);
        }

        public void AddScaledTablePoint(float height, float value)
        {
            this.ScaledTable.Pts.Add(new LinPoint(height, value));
            this.CalculateToPercentTable();
        }

        public void DeleteTablePoint(int index)
        {
            if (index >= 0 && index < this.ScaledTable.Pts.Count)
            {
                this.ScaledTable.Pts.RemoveAt(index);
                this.CalculateToPercentTable();
            }
        }

        public void ChangeScaledTablePointHeight(float height, int index)
        {
            this.ScaledTable.Pts[index].X = height;
            this.CalculateToPercentTable();
        }

        public void ChangeScaledTablePointVolume(float value, int index)
        {
            this.ScaledTable.Pts[index].Y = value;
            this.CalculateToPercentTable();
        }

        /// <summary>
        /// The scaled table of the percent table, with the adjustment (Adj0Height, Adj100Height) and
        /// Scale100 as they are.
        /// </summary>
        public void CalculateToScaledTable()
        {
            this.ScaledTable.Pts.Clear();
            float span = this.Adj100Height - this.Adj0Height;
            foreach (LinPoint point in this.PercentTable.Pts)
            {
                this.ScaledTable.Pts.Add(new LinPoint(this.Adj0Height + point.X / 100f * span, point.Y / 100f * this.Scale100));
            }
        }

        private void CalculateToPercentTable()
        {
            this.CalculateToPercentTable(this.ScaledTable.Pts.Count == 0 ? 0f : this.ScaledTable.Pts.Max(p => p.X));
        }

        /// <summary>Orders the scaled table by height and makes the percent table, adjustment and scale of it.</summary>
        private void CalculateToPercentTable(float maxHeight)
        {
            LinPoint[] points = this.ScaledTable.Pts.OrderBy(p => p.X).ToArray();
            this.ScaledTable.Pts.Clear();
            this.ScaledTable.Pts.AddRange(points);
            this.PercentTable.Pts.Clear();
            if (points.Length == 0)
            {
                return;
            }
            this.Adj0Height = points[0].X;
            this.Adj100Height = Math.Max(maxHeight, points[points.Length - 1].X);
            this.Scale0 = 0f;
            this.Scale100 = points.Max(p => p.Y);
            float span = this.Adj100Height - this.Adj0Height;
            foreach (LinPoint point in points)
            {
                this.PercentTable.Pts.Add(new LinPoint(
                    span == 0f ? 0f : (point.X - this.Adj0Height) / span * 100f,
                    this.Scale100 == 0f ? 0f : point.Y / this.Scale100 * 100f));
            }
        }
    }

    /// <summary>The editor for sensors that measure the distance down to the product (radar, ultrasonic).</summary>
    public class LinTabManagerPlicsLightForDistanceMeasurement : LinTabManagerPlicsLightBase
    {
    }

    /// <summary>The editor for sensors that measure the height of the product (pressure).</summary>
    public class LinTabManagerPlicsLightForPressureMeasurement : LinTabManagerPlicsLightBase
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
    }
}
