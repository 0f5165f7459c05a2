/*
 * Raises NetworkStatusChanged when the network status changes and exposes nothing else.
 */
using System.Net.NetworkInformation;
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public interface INetworkStatus
    {
        event EventHandler<NetworkStatusChangedEventArgs> NetworkStatusChanged;
    }
}
