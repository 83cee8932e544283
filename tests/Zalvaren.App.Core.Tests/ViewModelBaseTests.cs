/*
 * Checks that SetProperty raises PropertyChanged for a property and for each name in its
 * DependentProperties attribute, exactly once, and raises nothing when the same value is assigned
 * again.
 */
using System.Collections.Generic;
using Xunit;
using Zalvaren.App.Core.ViewModelBase;

namespace Zalvaren.App.Core.Tests
{
    public class ViewModelBaseTests
    {
        private class HistoryViewModel : ViewModelBase.ViewModelBase
        {
            private List<string> _historyItems;

            /// <summary>
            /// Lists the property itself as well, yet the test expects it raised only once.
            /// </summary>
            [DependentProperties("HasHistoryItems", "HistoryItems")]
            public List<string> HistoryItems
            {
                get => _historyItems;
                set => SetProperty(ref _historyItems, value);
            }

            /// <summary>
            /// Null and empty lists both give false.
            /// </summary>
            public bool HasHistoryItems => _historyItems?.Count > 0;
        }

        [Fact]
        public void SetProperty_notifies_the_property_and_its_dependents_once_and_nothing_for_an_equal_value()
        {
            var viewModel = new HistoryViewModel();
            var raised = new List<string>();
            viewModel.PropertyChanged += (_, e) => raised.Add(e.PropertyName);
            var items = new List<string> { "1234" };

            viewModel.HistoryItems = items;
            // The same reference counts as equal, so no event fires.
            viewModel.HistoryItems = items;

            Assert.Equal(new[] { "HistoryItems", "HasHistoryItems" }, raised);
        }
    }
}
