using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.CustomRenderer
{
    /// <summary>
    /// List of devices; the platform renderer draws thin silver separators between the rows.
    /// </summary>
    public class VvoListView : ListView
    {
        public VvoListView()
            : base(ListViewCachingStrategy.RetainElement)
        {
            SeparatorVisibility = SeparatorVisibility.Default;
        }
    }
}
