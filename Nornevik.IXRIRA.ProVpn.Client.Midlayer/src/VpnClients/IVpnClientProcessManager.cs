/*
 * Contract for starting, cancelling and stopping a VPN client process. Outcomes come back through
 * the four events.
 */
using System;
using System.Collections.Generic;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients
{
    public interface IVpnClientProcessManager
    {
        event EventHandler<VpnLogEventArgs> VpnLog;

        event EventHandler<ConnectingCompletedEventArgs> ConnectingCompleted;

        event EventHandler<DisconnectingCompletedEventArgs> DisconnectingCompleted;

        event EventHandler<ConnectionInterruptedEventArgs> ConnectionInterrupted;

        /// <summary>
        /// The parameters are a loosely typed string-to-object map, so callers and implementations
        /// must agree on its keys.
        /// </summary>
        void InitiateConnect(IVpnEndPoint vpnEndpoint, Dictionary<string, object> parameters);

        void InitiateConnectCancel();

        void InitiateDisconnect();
    }
}
