/*
 * The five VPN connection states, with Disconnected as the default zero value.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients
{
    public enum VpnState
    {
        Disconnected,
        Connecting,
        Cancelling,
        Connected,
        Disconnecting
    }
}
