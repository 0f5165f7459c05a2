/*
 * Get-only bundle of inputs for server selection: the full server list, the currently selected
 * server aggregate and a country code. All three are checked for null once in the constructor, so
 * strategies can read them without further checks.
 */
using System.Collections.ObjectModel;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics
{
    internal class ServerSelectorOptions
    {
        public ReadOnlyCollection<Server> AllServers { get; }

        public ServerAggregate ServerSelected { get; }

        public string OriginalCountryCode { get; }

        public ServerSelectorOptions(
            ReadOnlyCollection<Server> allServers,
            ServerAggregate serverSelected,
            string originalCountryCode)
        {
            // Only null is rejected; an empty server list or an empty country code is accepted.
            if (allServers == null) { throw Error.ArgumentNull(nameof(allServers)); }
            if (serverSelected == null) { throw Error.ArgumentNull(nameof(serverSelected)); }
            if (originalCountryCode == null) { throw Error.ArgumentNull(nameof(originalCountryCode)); }

            AllServers = allServers;
            ServerSelected = serverSelected;
            OriginalCountryCode = originalCountryCode;
        }
    }
}
