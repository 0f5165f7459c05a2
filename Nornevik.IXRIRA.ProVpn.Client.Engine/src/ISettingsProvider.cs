/*
 * User settings read and written as properties: credentials with the password held as a
 * SecureString, the auto-login flag, the selected server, favourite server ids and the selected
 * VPN client.
 */
using System.Security;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public interface ISettingsProvider
    {
        string Username { get; set; }

        SecureString Password { get; set; }

        bool AutoLoginEnabled { get; set; }
        
        string ServerSelectedId { get; set; }

        string[] ServerFavoritesServerIds { get; set; }

        string VpnClientSelectedId { get; set; }
    }
}
