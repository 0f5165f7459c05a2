/*
 * Finds the available VPN client factories and names the id selected by default.
 */
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public interface IVpnClientFactoryDiscoverer
    {
        IVpnClientFactory[] Discover();

        string VpnClientDefaultSelectedId { get; }
    }
}
