/*
 * A private extension that copies a server aggregate's AliasNames sequence into a new array with
 * LINQ ToArray.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using System.Linq;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
    public static class ServerAggregateExtensions
    {
        private static string[] AliasNamesArray(this ServerAggregate serverAggregate)
        {
            return serverAggregate.AliasNames.ToArray();
        }
    }
}
