namespace Nornevik.IXRIRA.ProVpn.Client.VpnClient
{
    /// <summary>
    /// Describes the network location of a VPN endpoint.
    /// </summary>
    public interface IVpnEndPoint
    {
        /// <summary>
        /// The IP address in string form of the end point.
        /// </summary>
        string IpAddress { get; }

        /// <summary>
        /// The Server TCP port number of the end point.
        /// </summary>
        int PortTcp { get; }

        /// <summary>
        /// The Server UDP port number of the end point.
        /// </summary>
        int PortUdp { get; }
    }
}
