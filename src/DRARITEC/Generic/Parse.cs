/*
 * Number parsing that does not depend on the device's culture; a malformed number throws FormatException.
 */
using System.Globalization;

namespace DRARITEC.Generic {
    public static class Parse {
        public static float ToFloat(string s) {
            return float.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static double ToDouble(string s) {
            return double.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
