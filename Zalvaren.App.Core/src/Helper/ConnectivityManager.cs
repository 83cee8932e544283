/*
 * Tracks network access through Xamarin.Essentials Connectivity and turns its changes into two
 * events. ConnectionEstablished fires when access becomes Internet, and ConnectionLost fires on
 * every other change. The constructor subscribes and then reads the current access, so IsConnected
 * is correct before any event arrives.
 */
using System;
using Zalvaren.App.Core.Helper.Interfaces;
using Xamarin.Essentials;
using Connectivity = Xamarin.Essentials.Connectivity;

namespace Zalvaren.App.Core.Helper
{
    public class ConnectivityManager : IConnectivityManager, IDisposable
    {
        private bool _disposed = false;

        private NetworkAccess _connectionStatus = NetworkAccess.Unknown;

        public ConnectivityManager()
        {
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            _connectionStatus = Connectivity.NetworkAccess;
        }

        ~ConnectivityManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool IsConnected => _connectionStatus == NetworkAccess.Internet;
        public event ConnectionChangedEventHandler ConnectionEstablished;
        public event ConnectionChangedEventHandler ConnectionLost;

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var status = e.NetworkAccess;

            // A notification with the same access as the stored one is ignored, so handlers run
            // only on a real change.
            if (status == _connectionStatus)
            {
                return;
            }

            _connectionStatus = status;

            switch (status)
            {
                case NetworkAccess.Internet:
                    ConnectionEstablished?.Invoke();
                    return;
            }

            // Every new status other than Internet lands here. For example, None to Local raises
            // ConnectionLost even though IsConnected was already false.
            ConnectionLost?.Invoke();
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // The static event holds a reference to this handler, so removing it is what lets
                // the instance be collected.
                Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            }

            _disposed = true;
        }
    }
}
