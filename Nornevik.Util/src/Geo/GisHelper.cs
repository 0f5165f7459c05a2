using System;

namespace Nornevik.Util.Geo
{
    public static class GisHelper
    {
        /// <summary>
        /// Mean Earth radius, so results are in kilometres.
        /// </summary>
        private const double EarthRadiusKm = 6371.0;

        /// <summary>
        /// Great-circle distance in kilometres between two points given in degrees (haversine).
        /// </summary>
        public static double Distance(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            var deltaLatitude = Radians(latitude2 - latitude1);
            var deltaLongitude = Radians(longitude2 - longitude1);

            var a = Math.Pow(Math.Sin(deltaLatitude / 2), 2)
                + Math.Cos(Radians(latitude1)) * Math.Cos(Radians(latitude2)) * Math.Pow(Math.Sin(deltaLongitude / 2), 2);

            // Rounding can push sqrt(a) slightly above 1 for near-antipodal points, and Asin of
            // that is NaN, so it is clamped.
            return 2 * EarthRadiusKm * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }

        private static double Radians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
