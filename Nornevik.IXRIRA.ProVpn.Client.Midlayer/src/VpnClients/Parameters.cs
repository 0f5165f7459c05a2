/*
 * String keys for connection parameters. Being const, they are compiled into callers.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients
{
    public static class Parameters
    {
        public const string Configuration = "configuration";

        public const string Protocol = "transportProtocol";

        public const string Username = "username";

        public const string Password = "password";
    }
}
