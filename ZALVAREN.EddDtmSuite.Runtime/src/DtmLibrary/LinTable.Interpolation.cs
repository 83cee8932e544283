namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class LinTable
    {
        /// <summary>
        /// Y at x, linear between the two points around x (points ordered by X); beyond the ends the
        /// end segments go on. Without two points the table is the identity.
        /// </summary>
        public float InterpolateY(float x)
        {
            if (this.Pts.Count < 2)
            {
                return x;
            }
            for (int i = 1; i < this.Pts.Count; i++)
            {
                if (x <= this.Pts[i].X || i == this.Pts.Count - 1)
                {
                    LinPoint a = this.Pts[i - 1];
                    LinPoint b = this.Pts[i];
                    return b.X == a.X ? b.Y : a.Y + (x - a.X) / (b.X - a.X) * (b.Y - a.Y);
                }
            }
            return this.Pts[this.Pts.Count - 1].Y;
        }
    }
}
