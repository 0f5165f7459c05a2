/*
 * Why authentication starts: the user is not yet authenticated, or VPN authentication failed.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal enum AuthenticatingReason
    {
        NotAuthenticated = 0,

        VPNAuthenticationFailed = 1
    }
}
