using System.Collections.Generic;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    public partial class GridTable
    {
        /// <summary>Background of the header rows.</summary>
        public Color HeaderBackground { get; set; }

        /// <summary>The background each data row was given, by row, to restore it after a selection.</summary>
        private Dictionary<int, Color> _rowBackgroundColor = new Dictionary<int, Color>();
    }
}
