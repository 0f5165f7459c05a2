using System;
using System.Globalization;
using Nornevik.Util;
using Nornevik.Util.Geo;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Entities
{
    internal static class IpInfoExtension
    {
        public static GeoCoordinates ExtractGeoCoordinates(this IpInfo ipInfo)
        {
            // A fixed invariant-style format is used so that no current-culture separator can
            // affect the conversion.
            var doubleCoordinateInfo = new NumberFormatInfo {
                NumberDecimalSeparator = ".",
                NumberGroupSeparator = ",",
                NumberGroupSizes = new[] { 3 }
            };

            return new GeoCoordinates(
                Convert.ToDouble(ipInfo.Latitude, doubleCoordinateInfo),
                Convert.ToDouble(ipInfo.Longitude, doubleCoordinateInfo));
        }
    }
}
