/*
 * The callback contract a native VPN process uses to fetch credentials and report its condition
 * with a reason.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients
{
    public interface IVpnClientProcessInterop
    {
        string Username { get; }

        string Password { get; }

        void ReportClientCondition(VpnClientCondition condition, string reason);
    }
}
