/*
 * Lets the host report network availability: InvokeNetworkStatusChanged raises
 * NetworkStatusChanged with the flag, and does nothing when no handler is subscribed.
 */
using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
	public class NetworkStatus : INetworkStatus
	{
		public event EventHandler<NetworkStatusChangedEventArgs> NetworkStatusChanged;

		public void InvokeNetworkStatusChanged(bool isNetworkAvailable)
		{
            NetworkStatusChanged?.Invoke(this, new NetworkStatusChangedEventArgs(isNetworkAvailable));
        }
	}
}
