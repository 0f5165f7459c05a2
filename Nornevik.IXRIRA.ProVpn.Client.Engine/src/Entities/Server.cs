/*
 * Represents a VPN endpoint built from a server title, coordinates, country code, IP address and
 * ports. The constructor validates its arguments, computes the distance from the client's
 * location, and parses the title with a regex into country, optional state and city, and optional
 * location and server ids. FromData maps a ServerInfo record onto the constructor. Load is a
 * nullable ratio set by LoadSet or cleared by LoadClear, and each reports whether the value
 * changed. DistanceUpdate recomputes the distance when the client's location changes.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Util.Geo;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Entities
{
    public class Server : IVpnEndPoint
    {
        public static class PortValidator
        {
            public static int PortValueMin = 1;
            public static int PortValueMax = 65535;

            /// <summary>
            /// Both bounds are inclusive: 0 is rejected, while 1 and 65535 are accepted.
            /// </summary>
            public static bool InValidRange(int portValue)
            {
                return portValue >= PortValueMin && portValue <= PortValueMax;
            }
        }
        private const string LocationGroup = "Location";
        private const string AnonProxyGroup = "AnonymousProxy";
        private const string VirtualCountryGroup = "VirtualCountry";
        private const string LocationIdGroup = "LocationId";
        private const string ServerIdGroup = "ServerId";

        /// <summary>
        /// Kept so that DistanceUpdate can recompute the distance against a new client location.
        /// </summary>
        private readonly GeoCoordinates _serverLocation;

        public string Id { get; }
        public double DistanceInKm { get; private set; }
        public string CountryCode { get; }
        public string IpAddress { get; }
        public double? LoadPercentage { get; private set; }
        public string Country { get; private set; }
        public string City { get; private set; }
        public string State { get; private set; }
        public string LocationId { get; private set; }
        public string LocationServerId { get; private set; }
        public int PortTcp { get; }
        public int PortUdp { get; }
        public bool SuitableForAnticensorship { get; }
        private const string MetaDelimiter = " - ";

        public Server(string title, GeoCoordinates serverLocation, string countryCode, string ipAddress, GeoCoordinates vpnClientHostLocation
            , int portTcp, int portUdp, bool suitableForAnticensorship)
        {
            if (title == null) { throw new ArgumentNullException("title"); }
            if (countryCode == null) { throw new ArgumentNullException("countryCode"); }
            if (ipAddress == null) { throw new ArgumentNullException("ipAddress"); }
            if (!PortValidator.InValidRange(portTcp)) { throw new ArgumentOutOfRangeException("portTcp"); }
            if (!PortValidator.InValidRange(portUdp)) { throw new ArgumentOutOfRangeException("portUdp"); }

            Id = title;
            CountryCode = countryCode;
            IpAddress = ipAddress;
            _serverLocation = serverLocation;
            // This must follow the assignment of _serverLocation, because DistanceUpdate reads it.
            DistanceUpdate(vpnClientHostLocation);
            // Throws ArgumentException for a title the regex rejects or that has more than three
            // comma-separated parts, which aborts construction.
            ServerLocationParse(title);
            PortTcp = portTcp;
            PortUdp = portUdp;
            SuitableForAnticensorship = suitableForAnticensorship;
        }

        public static Server FromData(ServerInfo serverInfo, GeoCoordinates vpnClientHostLocation)
        {
            return new Server(serverInfo.Name
                            , new GeoCoordinates(serverInfo.Latitude, serverInfo.Longitude)
                            , serverInfo.CountryCode
                            , serverInfo.IpAddress
                            , vpnClientHostLocation
                            , serverInfo.TcpPort
                            , serverInfo.UdpPort
                            , serverInfo.HmcCens);
        }

        public void DistanceUpdate(GeoCoordinates vpnClientHostLocation)
        {
            DistanceInKm = GisHelper.Distance(_serverLocation.Latitude, _serverLocation.Longitude, vpnClientHostLocation.Latitude, vpnClientHostLocation.Longitude);
        }

        public bool LoadSet(int capacity, int load)
        {
            if (capacity < 0) { throw new ArgumentException("Server Capacity value cannot be negative."); }
            if (load < 0) { throw new ArgumentException("Server Load value cannot be negative."); }

            var previous = LoadPercentage;
            // The stored value is a fraction, not a percent: load 30 with capacity 120 gives 0.25.
            // A capacity of 0 gives 0.0 instead of dividing by zero.
            var loadPercentage = capacity > 0 ? (double)load / capacity : 0.0;
            LoadPercentage = loadPercentage;

            // A null previous value never equals a number, so the first LoadSet after construction
            // or LoadClear returns true. Setting the same ratio again returns false.
            return !previous.Equals(loadPercentage);
        }

        public bool LoadClear()
        {
            // Returns true only when a load value was actually present.
            var changed = LoadPercentage != null;
            LoadPercentage = null;
            return changed;
        }

        public override string ToString()
        {
            return $"{Id} - Load:{LoadPercentage} - Distance:{DistanceInKm}";
        }

        private void ServerLocationParse(string title)
        {
            // RightToLeft makes the optional meta and id suffixes claim their text before the
            // greedy location group does. For example, "Germany, Berlin (LOC12 S3)" gives the
            // location "Germany, Berlin", location id 12 and server id 3. Because the location
            // group accepts any text, only a blank title fails to match.
            var regex = new Regex(
                // country or city/state/country
                $"^(?<{LocationGroup}>.+)" +

                // optional anonymous proxy or other meta data
                $@"(?:(?: - |, )(?:(?<{AnonProxyGroup}>Anonymous Proxy)|(?<{VirtualCountryGroup}>Virtual .+)))?" +

                // optional location and server id
                $@"(?: \(LOC(?<{LocationIdGroup}>\d+) S(?<{ServerIdGroup}>\d+)\))?$",

                RegexOptions.RightToLeft
            );
            var titleMatch = regex.Match(title.Trim());
            if (!titleMatch.Success)
            {
                throw new ArgumentException("Invalid server title format");
            }

            var locationString = titleMatch.Groups[LocationGroup].Value;
            var anonProxyString = titleMatch.Groups[AnonProxyGroup].Value;
            var virtualCountryString = titleMatch.Groups[VirtualCountryGroup].Value;
            var locationId = titleMatch.Groups[LocationIdGroup].Value;
            var serverId = titleMatch.Groups[ServerIdGroup].Value;

            // Groups that did not take part in the match return empty strings, which are stored as
            // null.
            LocationId = string.IsNullOrEmpty(locationId) ? null : locationId;
            LocationServerId = string.IsNullOrEmpty(serverId) ? null : serverId;

            var locationBits = locationString
                .Split(',')
                .Select(s => s.Trim())
                .ToArray();

            // More than three parts, such as "A, B, C, D", is rejected.
            if (locationBits.Length == 0 || locationBits.Length > 3)
            {
                throw new ArgumentException("Invalid server title format");
            }

            // A virtual-country tag goes before the first part, while the anonymous proxy tag goes
            // after it. For example, "Panama - Virtual Location" gives "Virtual Location -
            // Panama", and "Germany - Anonymous Proxy" stays "Germany - Anonymous Proxy".
            if (!string.IsNullOrEmpty(virtualCountryString))
            {
                Country = $"{virtualCountryString}{MetaDelimiter}{locationBits[0]}";
            }
            else if (!string.IsNullOrEmpty(anonProxyString))
            {
                Country = $"{locationBits[0]}{MetaDelimiter}{anonProxyString}";
            }
            else
            {
                Country = locationBits[0];
            }

            // One part gives a country only. Two parts give country and city. Three parts give
            // country, state and city; for example, "United States, Texas, Dallas" yields State
            // Texas and City Dallas.
            if (locationBits.Length == 2)
            {
                City = locationBits[1];
            }
            else if (locationBits.Length == 3)
            {
                State = locationBits[1];
                City = locationBits[2];
            }
        }
    }
}
