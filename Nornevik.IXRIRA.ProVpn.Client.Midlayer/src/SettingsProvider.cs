/*
 * Holds the user's settings for the engine as plain properties, and the password setter is the
 * only one that does extra work.
 */
using System.Security;
using Nornevik.IXRIRA.ProVpn.Client.Engine;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
    public class SettingsProvider : ISettingsProvider
    {
        public string Username { get; set; }

        private SecureString _password;

        public SecureString Password
        {
            get { return _password; }
            set
            {
                // Assigning the same instance again returns early, so the current password is not
                // disposed while still in use.
                if (ReferenceEquals(_password, value))
                    return;

                // The replaced SecureString is disposed; a null previous value is skipped.
                _password?.Dispose();

                _password = value;
            }
        }

        public bool AutoLoginEnabled { get; set; }

        public string ServerSelectedId { get; set; }

        public string[] ServerFavoritesServerIds { get; set; }

        public string VpnClientSelectedId { get; set; }
    }
}
