/*
 * ListView subclass with no added behaviour; both constructors pass straight to ListView, one
 * forwarding the chosen caching strategy.
 */
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class ZalvarenListView : ListView
    {
        public ZalvarenListView(ListViewCachingStrategy strategy) : base(strategy)
        {
        }

        public ZalvarenListView() : base()
        {
        }
    }
}
