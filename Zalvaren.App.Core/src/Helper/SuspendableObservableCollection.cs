/*
 * An ObservableCollection whose change events can be paused. While suspended, every change event
 * is dropped rather than queued. StartNotifications re-enables the events and raises one Reset, so
 * bound views reload the whole list once.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Zalvaren.App.Core.Helper
{
    public class SuspendableObservableCollection<T> : ObservableCollection<T>
    {
        private bool _enableNotifications = true;

        public void SuspendNotifications()
        {
            _enableNotifications = false;
        }

        public void StartNotifications()
        {
            _enableNotifications = true;

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Only collection-changed events are filtered here; property change notifications such as
        /// Count still fire while suspended.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_enableNotifications)
            {
                base.OnCollectionChanged(e);
            }
        }
    }
}
