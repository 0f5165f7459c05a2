/*
 * Holds six fixed message identifiers for VPN client failure cases. Because they are const, their
 * values are compiled into callers, so changing one means rebuilding those callers.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients.OpenVpn
{
    static class MessageIds
    {
        public const string ConnectionFailed = "VPN.OVPN.100001";

        public const string AuthFailed = "VPN.OVPN.100002";

        public const string ConfigurationError = "VPN.OVPN.100003";

        public const string ServerNoResponse = "VPN.OVPN.100004";

        public const string PostAuthError = "VPN.OVPN.100005";

        public const string PrematureTermination = "VPN.OVPN.100006";
    }
}
