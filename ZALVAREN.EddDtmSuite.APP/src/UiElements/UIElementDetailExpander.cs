/*
 * A row that flips between expanded and collapsed on each tap and holds the detail elements shown
 * below it. HasDetails tells the view whether there is anything to expand.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A row with a value whose details open below it.
    /// </summary>
    public class UIElementDetailExpander : UiElement
    {
        public UIElementDetailExpander()
        {
            // Each tap flips IsExpanded, and the setter notifies the view.
            TapCommand = new Command(() => IsExpanded = !IsExpanded);
        }

        private string _value;

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        private bool _isExpanded;

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        private IList<UiElement> _detailElements;

        public IList<UiElement> DetailElements
        {
            get => _detailElements;
            // HasDetails is derived, so its change is sent by hand whenever the list is replaced;
            // adding to the list in place raises nothing.
            set { SetProperty(ref _detailElements, value); SendPropertyChanged(nameof(HasDetails)); }
        }

        public bool HasDetails => DetailElements != null && DetailElements.Count > 0;
    }
}
