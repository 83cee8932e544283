using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public partial class GridListView
    {
        public partial class RowItem
        {
            /// <summary>Colour of the row's texts.</summary>
            public Color TextColor { get; private set; }
        }
    }
}
