// Stands in for Xamarin.Essentials.Connectivity: the desktop is taken as connected to the internet.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;

        // The access never changes here, so the event is never raised.
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add { }
            remove { }
        }
    }
}
