using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class FilterBar : SearchBar
    {
        /// <summary>
        /// Adds nothing to SearchBar beyond its own type.
        /// </summary>
        public FilterBar() : base()
        {
        }
    }
}
