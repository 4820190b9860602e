// Stand-in for the Plugin.Connectivity package: the network state is whatever the host sets.
using System;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>The new network state.</summary>
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    /// <summary>The device's network state.</summary>
    public interface IConnectivity
    {
        /// <summary>True while the device is online. The host sets it; a change raises <see cref="ConnectivityChanged"/>.</summary>
        bool IsConnected { get; set; }

        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; private set; } = new NetworkState();

        /// <summary>The state a new process starts with: online, and no app listening yet.</summary>
        public static void Reset() => Current = new NetworkState();

        sealed class NetworkState : IConnectivity
        {
            bool isConnected = true;

            public bool IsConnected
            {
                get { return isConnected; }
                set
                {
                    if (value == isConnected)
                        return;
                    isConnected = value;
                    ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = value });
                }
            }

            public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
        }
    }
}
