using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class FilterBar : SearchBar
    {
        /// <summary>
        /// A SearchBar whose text is the filter text.
        /// </summary>
        public FilterBar() : base()
        {
        }

        /// <summary>
        /// The text the list is filtered by.
        /// </summary>
        public string FilterText { get => Text; set => Text = value; }
    }
}
