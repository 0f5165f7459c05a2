/*
 * Holds one immutable snapshot of an IP address's location: country code, country name, city,
 * address and coordinates. The public constructor rejects null strings but accepts empty ones, and
 * it accepts any latitude and longitude without a range check. FromIpInfo converts the data-access
 * entity of the same name into this type and lower-cases the country code on the way. The internal
 * parameterless constructor skips every null check and builds a placeholder, so code that reads an
 * instance must be ready for null strings.
 */
using System;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Entities
{
    public class IpInfo
    {
        public string CountryCode { get; }

        public string Country { get; }

        public string City { get; }

        public string IpAddress { get; }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>
        /// Only the four strings are checked, one at a time in parameter order, so the first null
        /// among them names the parameter in the exception.
        /// </summary>
        public IpInfo(
            string countryCode,
            string country,
            string city,
            string ipAddress,
            double latitude,
            double longitude)
        {
            if (countryCode == null)
            {
                throw Error.ArgumentNull(nameof(countryCode));
            }

            if (country == null)
            {
                throw Error.ArgumentNull(nameof(country));
            }

            if (city == null)
            {
                throw Error.ArgumentNull(nameof(city));
            }

            if (ipAddress == null)
            {
                throw Error.ArgumentNull(nameof(ipAddress));
            }

            CountryCode = countryCode;
            Country = country;
            City = city;
            IpAddress = ipAddress;
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// The country code is lower-cased using the invariant culture. A null code throws here.
        /// </summary>
        internal static IpInfo FromIpInfo(DataAccess.Entities.IpInfo ipInfo)
        {
            if (ipInfo == null)
            {
                throw Error.ArgumentNull(nameof(ipInfo));
            }

            // Every field other than CountryCode is passed through unchanged, so a null
            // CountryName, City or IpAddress fails in the constructor's checks rather than here.
            return new IpInfo(
                ipInfo.CountryCode.ToLowerInvariant(),
                ipInfo.CountryName,
                ipInfo.City,
                ipInfo.IpAddress,
                ipInfo.Latitude,
                ipInfo.Longitude);
        }

        internal IpInfo()
        {
            CountryCode = null;

            Country = null;

            City = null;

            IpAddress = "0.0.0.0";

            Latitude = 0.0;

            Longitude = 0.0;
        }
    }
}
