/*
 * Converts between miles and kilometres and between latitude/longitude in degrees and Maidenhead
 * grid locators. It also computes the initial bearing and the distance between two points treated
 * as lying on a sphere. Degrees are turned into radians with c_DegreesPerRadian before any
 * trigonometry, and distances come back in miles from c_EarthRadiusMiles.
 * CalculateDistanceFromCoordinates returns the spherical law-of-cosines result, and a second
 * method gives a flat-projection estimate. The locator-to-coordinate methods first recase the
 * locator through NormalizeGridSquare and pad it to eight characters.
 */
using System;

namespace DRADAVAN
{
    public class Geo
    {
        /// <summary>
        /// Degrees in one radian, i.e. 180 divided by pi.
        /// </summary>
        private const double c_DegreesPerRadian = 57.29577951308232;
        private const double c_MilesPerKilometer = 0.621371;
        private const double c_EarthRadiusKilometers = 6370.97327862;
        /// <summary>
        /// Each distance is an angle in radians multiplied by this radius, so the result is in
        /// miles.
        /// </summary>
        private const double c_EarthRadiusMiles = 3958.738037109388;
        //
        // Method: MilesToKilometers
        // ----------------------------------------------------------------------------
        // US statute miles are 5280 feet; 
        // International miles are 5280 feet also, but in 1959 the International Yard was standardized.
        //
        public static double MilesToKilometers(double theDistanceMiles)
        {
            // Convert miles to kilometers
            double theDistanceKm;

            // Example: 10 miles / 0.621371 gives about 16.09 km.
            theDistanceKm = theDistanceMiles / c_MilesPerKilometer;
            return theDistanceKm;
        }
        //
        // Method: KilometersToMiles
        // ----------------------------------------------------------------------------
        // US statute miles are 5280 feet; 
        // International miles are 5280 feet also, but in 1959 the International Yard was standardized.
        //
        public static double KilometersToMiles(double theDistanceKM)
        {
            // Convert kilometers to miles
            double theDistanceMiles;

            // Example: 100 km gives 62.1371 miles.
            theDistanceMiles = theDistanceKM * c_MilesPerKilometer;
            return theDistanceMiles;
        }
        /// <summary>
        /// Builds a Maidenhead locator: 18 fields of 20 by 10 degrees, 10 squares, 24 subsquares,
        /// 10 extended. Example: latitude 40.0, longitude -75.0 gives "FN20ma". Latitude 90 or
        /// longitude 180 gives the field letter S, past the last field R.
        /// </summary>
        public static string CalculateGridsquareFromCoordinates(double theLatitude, double theLongitude, int theLength = 6)
        {
            int NuLon, NuLat;
            double lo1, la1, divisor_lon, divisor_lat;
            int divisor;
            string theGridSquare = "";

            divisor_lon = 360.0;
            divisor_lat = 180.0;
            // Shifting to 0..360 and 0..180 makes every digit index non-negative. For the
            // summary's example lo1 = 105 and la1 = 130, so the field indexes are 105/20 = 5 (F)
            // and 130/10 = 13 (N).
            lo1 = theLongitude + 180;
            la1 = theLatitude + 90;
            divisor = 18;

            NuLon = (int)(lo1 / (divisor_lon / divisor));
            // Inputs below -180 longitude or -90 latitude give a negative index, and Substring
            // then throws ArgumentOutOfRangeException.
            theGridSquare += "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(NuLon, 1);

            NuLat = (int)(la1 / (divisor_lat / divisor));
            theGridSquare += "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(NuLat, 1);
            // Only the remainder inside the chosen cell is carried down: 105 - 100 = 5 and 130 -
            // 130 = 0 in the example.
            lo1 -= NuLon * (divisor_lon / divisor);
            la1 -= NuLat * (divisor_lat / divisor);

            // The cell size shrinks at each level: fields are 20 by 10 degrees, squares 2 by 1,
            // subsquares 5 by 2.5 minutes, and the extended pair 30 by 15 seconds.
            divisor_lon /= divisor;
            divisor_lat /= divisor;
            divisor = 10;
            NuLon = (int)(lo1 / (divisor_lon / divisor));
            theGridSquare += "0123456789".Substring(NuLon, 1);

            NuLat = (int)(la1 / (divisor_lat / divisor));
            theGridSquare += "0123456789".Substring(NuLat, 1);
            lo1 -= NuLon * (divisor_lon / divisor);
            la1 -= NuLat * (divisor_lat / divisor);

            divisor_lon /= divisor;
            divisor_lat /= divisor;
            divisor = 24;
            NuLon = (int)(lo1 / (divisor_lon / divisor));
            theGridSquare += "abcdefghijklmnopqrstuvwxyz".Substring(NuLon, 1);

            NuLat = (int)(la1 / (divisor_lat / divisor));
            theGridSquare += "abcdefghijklmnopqrstuvwxyz".Substring(NuLat, 1);
            lo1 -= NuLon * (divisor_lon / divisor);
            la1 -= NuLat * (divisor_lat / divisor);

            divisor_lon /= divisor;
            divisor_lat /= divisor;
            divisor = 10;
            NuLon = (int)(lo1 / (divisor_lon / divisor));
            theGridSquare += "0123456789".Substring(NuLon, 1);

            NuLat = (int)(la1 / (divisor_lat / divisor));
            theGridSquare += "0123456789".Substring(NuLat, 1);
            lo1 -= NuLon * (divisor_lon / divisor);
            la1 -= NuLat * (divisor_lat / divisor);

            // All eight characters are always built and theLength then trims them, so 4 gives
            // "FN20" and an odd length such as 3 leaves half a pair.
            if (theGridSquare.Length > theLength)
                theGridSquare = theGridSquare.Substring(0, theLength);

            return theGridSquare;
        }

        public static string NormalizeGridSquare(string theGridsquare)
        {
            string r;

            // Only lengths 0, 2, 4, 6 and 8 are recased, with the first four characters in upper
            // case and the rest in lower case, so "fn20MA" gives "FN20ma"; any other length comes
            // back unchanged.
            switch (theGridsquare.Length)
            {
                case 0:
                    r = "";
                    break;
                case 2:
                    r = theGridsquare.Substring(0, 2).ToUpper();
                    break;
                case 4:
                    r = theGridsquare.Substring(0, 4).ToUpper();
                    break;
                case 6:
                    r = theGridsquare.Substring(0, 4).ToUpper() + theGridsquare.Substring(4, 2).ToLower();
                    break;
                case 8:
                    r = theGridsquare.Substring(0, 4).ToUpper() + theGridsquare.Substring(4, 4).ToLower();
                    break;
                default:
                    r = theGridsquare;
                    break;
            }
            return r;
        }
        public static double CalculateLatitudeFromGridsquare(string theGridsquare)
        {
            string theWorkGrid = NormalizeGridSquare(theGridsquare);

            // Fill the inner placeholders with defaults (aka middle of gridsquare selection)
            if (theWorkGrid.Length == 2) theWorkGrid += "54lm55";
            // Missing pairs are filled so every later level has a character to read; for example
            // "FN20" becomes "FN20lm55".
            if (theWorkGrid.Length == 4) theWorkGrid += "lm55";
            if (theWorkGrid.Length == 6) theWorkGrid += "55";

            int ch;
            double divisor_lat = 180.0;
            // Starts at the south edge, -90, and each character adds its index times that level's
            // cell height; the index is the character code minus 'A' (65), '0' (48) or 'a' (97).
            double lat_min = -(divisor_lat / 2.0);
            double divisor = 18;

            divisor_lat /= divisor;
            if (theWorkGrid.Length >= 2) { ch = System.Convert.ToChar(theWorkGrid.Substring(1, 1)); lat_min += divisor_lat * (ch - 65); }
            divisor = 10;
            divisor_lat /= divisor;
            if (theWorkGrid.Length >= 4) { ch = System.Convert.ToChar(theWorkGrid.Substring(3, 1)); lat_min += divisor_lat * (ch - 48); }
            divisor = 24;
            divisor_lat /= divisor;
            if (theWorkGrid.Length >= 6) { ch = System.Convert.ToChar(theWorkGrid.Substring(5, 1)); lat_min += divisor_lat * (ch - 97); }
            divisor = 10;
            divisor_lat /= divisor;
            if (theWorkGrid.Length >= 8) { ch = System.Convert.ToChar(theWorkGrid.Substring(7, 1)); lat_min += divisor_lat * (ch - 48); }
            // Trace for "FN20": -90 + 13*10 = 40, + 0*1 = 40, + 12/24 = 40.5, + 5/240 gives about
            // 40.521. A locator of length 0 or 1 returns -90, and lengths such as 3 or 5 use only
            // their complete pairs.
            return lat_min;
        }
        //============================================================
        public static double CalculateLongitudeFromGridsquare(string theGridsquare)
        {
            string theWorkGrid = NormalizeGridSquare(theGridsquare);

            // Fill the inner placeholders with defaults (aka middle of gridsquare selection)
            if (theWorkGrid.Length == 2) theWorkGrid += "54lm55";
            if (theWorkGrid.Length == 4) theWorkGrid += "lm55";
            if (theWorkGrid.Length == 6) theWorkGrid += "55";

            int ch;
            double divisor_lon = 360.0;
            // Uses the same scheme from -180 with widths 20, 2, 2/24 and 2/240 degrees; "FN20"
            // traces -180 + 5*20 = -80, + 2*2 = -76, + 11*(2/24) ≈ -75.083, + 5*(2/240) ≈ -75.042.
            double long_min = -(divisor_lon / 2.0);
            double divisor = 18;

            divisor_lon /= divisor;
            if (theWorkGrid.Length >= 2) { ch = System.Convert.ToChar(theWorkGrid.Substring(0, 1)); long_min += divisor_lon * (ch - 65); }
            divisor = 10;
            divisor_lon /= divisor;
            if (theWorkGrid.Length >= 4) { ch = System.Convert.ToChar(theWorkGrid.Substring(2, 1)); long_min += divisor_lon * (ch - 48); }
            divisor = 24;
            divisor_lon /= divisor;
            if (theWorkGrid.Length >= 6) { ch = System.Convert.ToChar(theWorkGrid.Substring(4, 1)); long_min += divisor_lon * (ch - 97); }
            divisor = 10;
            divisor_lon /= divisor;
            if (theWorkGrid.Length >= 8) { ch = System.Convert.ToChar(theWorkGrid.Substring(6, 1)); long_min += divisor_lon * (ch - 48); }

            return long_min;
        }
        //============================================================
        public static double CalculateHeadingFromCoordinates(double theFromLatitude, double theFromLongitude, double theToLatitude, double theToLongitude)
        {
            double r;

            double lat1 = theFromLatitude / c_DegreesPerRadian;
            double long1 = theFromLongitude / c_DegreesPerRadian;
            double lat2 = theToLatitude / c_DegreesPerRadian;
            double long2 = theToLongitude / c_DegreesPerRadian;
            double dlon = long2 - long1;
            double a;
            double b = Math.Sin(dlon) * Math.Cos(lat2);
            a = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dlon);
            // Atan2 gives -180..180 degrees; negatives are moved up by 360 so the result is 0..360
            // clockwise from north. Example: from (0, 0) to (0, 90), b = 1 and a = 0, hence 90,
            // due east.
            r = Math.Atan2(b, a) * c_DegreesPerRadian;
            if (r < 0) r += 360;
            return r;
        }

        public static double CalculateDistanceFromCoordinates(double theFromLatitude, double theFromLongitude, double theToLatitude, double theToLongitude)
        {
            double r;
            // Delegates to the law-of-cosines method, so the result is in miles.
            r = CalculateDistanceFromCoordinatesCosine(theFromLatitude, theFromLongitude, theToLatitude, theToLongitude);
            return r;
        }

        public static double CalculateDistanceFromCoordinatesCosine(double theFromLatitude, double theFromLongitude, double theToLatitude, double theToLongitude)
        {
            // The cosine of the central angle goes through Acos and is scaled by the radius: from
            // (0, 0) to (0, 90) the cosine is 0, the angle pi/2, and the distance about 6218.4
            // miles.
            double r;
            double lat1 = theFromLatitude / c_DegreesPerRadian;
            double long1 = theFromLongitude / c_DegreesPerRadian;
            double lat2 = theToLatitude / c_DegreesPerRadian;
            double long2 = theToLongitude / c_DegreesPerRadian;
            // For identical points rounding can push the cosine just past 1, so it is held to
            // -1..1 before Acos, which would return NaN.
            r = Math.Acos(Math.Max(-1, Math.Min(1, Math.Sin(lat1) * Math.Sin(lat2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Cos(long2 - long1)))) * c_EarthRadiusMiles;
            return r;
        }
        public static double CalculateDistanceFromCoordinatesHaversine(double theFromLatitude, double theFromLongitude, double theToLatitude, double theToLongitude)
        {
            double r;
            double lat1 = theFromLatitude / c_DegreesPerRadian;
            double long1 = theFromLongitude / c_DegreesPerRadian;
            double lat2 = theToLatitude / c_DegreesPerRadian;
            double long2 = theToLongitude / c_DegreesPerRadian;

            // The longitude difference is taken the short way round, across the 180 degree
            // meridian.
            double dlon = long2 - long1;
            // Example: from longitude 170 to -170 the raw difference is -340 degrees, which
            // becomes +20.
            if (dlon > Math.PI) dlon -= 2 * Math.PI;
            if (dlon < -Math.PI) dlon += 2 * Math.PI;
            // The east-west offset, scaled by the cosine of the mean latitude, and the north-south
            // offset form a right triangle whose hypotenuse times the radius is the distance. At
            // the equator, from (0, 0) to (0, 90), x is pi/2 and y is 0, matching the cosine
            // method's 6218.4 miles.
            double x = dlon * Math.Cos((lat1 + lat2) / 2);
            double y = lat2 - lat1;
            r = Math.Sqrt(x * x + y * y) * c_EarthRadiusMiles;
            return r;
        }
        //
    }
}
