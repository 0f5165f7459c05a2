namespace Nornevik.Util.Geo
{
    /// <summary>
    /// A point on the earth in degrees.
    /// </summary>
    public class GeoCoordinates
    {
        public double Latitude { get; }

        public double Longitude { get; }

        public GeoCoordinates(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
