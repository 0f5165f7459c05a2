/*
 * Declares the native operations that start, cancel and stop a VPN connection. Connect hands the
 * native side a callback object along with the endpoint, protocol and configuration text.
 */
using System.Runtime.CompilerServices;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    static class NativeSendVpn
    {
        /// <summary>
        /// The client argument exposes Username, Password and ReportClientCondition, so the native
        /// side can read credentials and report conditions back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        internal static extern void Connect(IVpnClientProcessInterop client, IVpnEndPoint vpnEndpoint, string protocol, string configuration);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void CancelConnecting();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void Disconnect();
    }
}
