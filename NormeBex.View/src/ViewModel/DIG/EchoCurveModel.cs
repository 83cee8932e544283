/*
 * A named curve with a unit and a display color, held as a list of points that each pair a
 * Distance with a Db value.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace NormeBex.View.ViewModel.DIG
{
    public class EchoCurveModel : List<CurvePoint>
    {
        public string Name { get; set; }
        public string Unit { get; set; }
        public Color CurveColor { get; set; }
    }

    public class CurvePoint
    {
        public double Distance { get; set; }
        public double Db { get; set; }
    }
}
