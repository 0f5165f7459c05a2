/*
 * Tells the engine which VPN client factories are available and which client id is selected by
 * default. Discover returns a single OpenVPN factory whose process manager is given a fresh
 * InteropSendVpn.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients.OpenVpn;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients
{
    public class VpnClientFactoryDiscoverer : IVpnClientFactoryDiscoverer
    {
        /// <summary>
        /// The default selected vpn client id.
        /// </summary>
        public string VpnClientDefaultSelectedId
        {
            // Fixed string, not read from the factories that Discover returns.
            get { return "com.nornevik.vpnclient.openvpn"; }
        }

        /// <summary>
        /// Discovers all available VPN client factories.
        /// </summary>
        public IVpnClientFactory[] Discover()
        {
            // Each Discover call creates its own interop object, so factories from separate calls
            // do not share one.
            IInteropSendVpn interop = new InteropSendVpn();
            return new IVpnClientFactory[]
                {
                    new OpenVpnClientFactory(new OpenVpnClientProcessManager(interop))
                };
        }
    }
}
