/*
 * Native VPN control. Connect receives the client object, endpoint, protocol and configuration
 * text. CancelConnecting and Disconnect take no arguments.
 */
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    public interface IInteropSendVpn
    {
        #region Methods

        void Connect(IVpnClientProcessInterop client, IVpnEndPoint vpnEndpoint, string protocol, string configuration);

        void CancelConnecting();

        void Disconnect();

        #endregion
    }
}
