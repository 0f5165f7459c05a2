/*
 * Implements IInteropSendVpn over the static NativeSendVpn calls; no state is kept, so each
 * command goes straight through.
 */
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;
using Nornevik.IXRIRA.ProVpn.Client.Util;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
	/// <summary>
	/// Passes connect, cancel and disconnect commands to the native VPN layer.
	/// </summary>
	public class InteropSendVpn : IInteropSendVpn
	{
		/// <summary>
		/// Only Connect carries data: the process interop object, endpoint, protocol and
		/// configuration text.
		/// </summary>
		public void Connect(IVpnClientProcessInterop client, IVpnEndPoint vpnEndpoint, string protocol, string configuration)
		{
			NativeSendVpn.Connect(client, vpnEndpoint, protocol, configuration);
		}

		public void CancelConnecting()
		{
			NativeSendVpn.CancelConnecting();
		}

		public void Disconnect()
		{
			NativeSendVpn.Disconnect();
		}
	}
}
