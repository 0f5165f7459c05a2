/*
 * Five actions a message can offer; Default is the zero value.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
    public enum MessageAction
    {
        Default,
        Retry,
        ChangePassword,
        Renew,
        Restart
    }
}
