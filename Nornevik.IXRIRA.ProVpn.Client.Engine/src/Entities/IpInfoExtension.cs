/*
 * Builds a GeoCoordinates value from an IpInfo's latitude and longitude, as an extension method
 * callable on any IpInfo.
 */
using Nornevik.Util;
using Nornevik.Util.Geo;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Entities
{
    internal static class IpInfoExtension
    {
        public static GeoCoordinates ExtractGeoCoordinates(this IpInfo ipInfo)
        {
            return new GeoCoordinates(ipInfo.Latitude, ipInfo.Longitude);
        }
    }
}
