/*
 * Pairs a country-level and a city-level ServerAggregate. Either one may be null, but not both.
 */
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Entities
{
    public class ServerAggregationInfo
    {
        public ServerAggregate Country { get; }

        public ServerAggregate City { get; }

        public ServerAggregationInfo(ServerAggregate country, ServerAggregate city)
        {
            // Supplying just one of the two is valid, so readers must null-check each property
            // before using it.
            if (country == null && city == null)
            {
                throw Error.Argument($"{nameof(country)} and {nameof(city)} cannot be null at the same time");
            }

            Country = country;
            City = city;
        }
    }
}
