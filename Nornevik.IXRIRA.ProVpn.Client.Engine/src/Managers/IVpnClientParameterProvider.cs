using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    /// <summary>
    /// VpnClient parameter provider interface
    /// </summary>
    internal interface IVpnClientParameterProvider
    {
        /// <summary>
        /// Gets the vpn username
        /// </summary>
        /// <returns>Vpn username</returns>
        string VpnUsernameGet();

        /// <summary>
        /// Gets the openvpn password
        /// </summary>
        /// <returns>OpenVpn password</returns>
        string OpenVpnPasswordGet();

        /// <summary>
        /// Gets the pptp password
        /// </summary>
        /// <returns>Pptp password</returns>
        string PptpPasswordGet();

        /// <summary>
        /// Gets the openvpn config
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>openvpn config</returns>
        Task<string> OpenVpnConfigGetAsync(System.Threading.CancellationToken token);
    }
}
