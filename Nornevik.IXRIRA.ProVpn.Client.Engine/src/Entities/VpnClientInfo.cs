/*
 * Immutable id and display-name pair for a VPN client. Both values must be non-null, but empty
 * strings are accepted.
 */
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Entities
{
    public class VpnClientInfo
    {
        public string Id { get; }

        public string DisplayName { get; }

        public VpnClientInfo(string id, string displayName)
        {
            if (id == null)
            {
                throw Error.ArgumentNull(nameof(id));
            }

            if (displayName == null)
            {
                throw Error.ArgumentNull(nameof(displayName));
            }

            Id = id;
            DisplayName = displayName;
        }
    }
}
