/*
 * Reports whether a connection exists and raises argument-less events when it is gained or lost;
 * implementations are disposable.
 */
using System;

namespace Zalvaren.App.Core.Helper.Interfaces
{
    public delegate void ConnectionChangedEventHandler();

    public interface IConnectivityManager : IDisposable
    {
        event ConnectionChangedEventHandler ConnectionEstablished;

        event ConnectionChangedEventHandler ConnectionLost;

        bool IsConnected { get; }
    }
}
