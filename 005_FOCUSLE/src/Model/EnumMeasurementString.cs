/*
 * Maps measurement categories to fixed upper-case keys and back. GetString indexes a list by the
 * enum's integer value. GetCategory finds a category by trying each enum value through GetString
 * until one matches.
 */
using Projection.WrapperIndirection.Measurement;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FOCUSLE.Model
{
    public static class EnumMeasurementString
    {
        public static string GetString(Projection.WrapperIndirection.Measurement.EnumCategory e)
        {
            // Relies on each category's integer value being its position in MeasurementStrings. A
            // value at or past the list's count throws ArgumentOutOfRangeException.
            return MeasurementStrings[(int)e];
        }
        public static Projection.WrapperIndirection.Measurement.EnumCategory GetCategory(string s)
        {
            // Linear scan in enum value order. The == comparison is ordinal and case-sensitive, so
            // "carry" does not match "CARRY".
            foreach(Projection.WrapperIndirection.Measurement.EnumCategory e in Enum.GetValues(typeof(Projection.WrapperIndirection.Measurement.EnumCategory)).Cast<Projection.WrapperIndirection.Measurement.EnumCategory>())
            {
                if (s == GetString(e))
                {
                    return e;
                }
            }
            // Null, empty or unmatched strings end here as Unknown rather than throwing.
            return Projection.WrapperIndirection.Measurement.EnumCategory.Unknown;
        }

        /// <summary>
        /// The order of entries must follow the enum's numeric order, because entries are found by
        /// position, not by key.
        /// </summary>
        private static List<string> MeasurementStrings = new List<string>
        {
            "UNKNOWN",      //UNKNOWN
            "BALLSPEED",    //BALLSPEED
            "LAUNCHANGLE",  //LAUNCHANGLE
            "LAUNCHDIRECTION",  //LAUNCHDIRECTION
            "BACKSPIN",     //BACKSPIN
            "SIDESPIN",     //SIDESPIN
            "TOTALSPIN",    //TOTALSPIN
            "SPINAXIS",     //SPINAXIS
            "HEADSPEED",    //HEADSPEED
            "CLUBPATH",     //CLUBPATH
            "FACETOTARGET", //FACETOTARGET
            "FACETOPATH",   //FACETOPATH
            "ATTACKANGLE",  //ATTACKANGLE
            "LIEANGLE",     //LIEANGLE
            "LOFTANGLE",    //LOFTANGLE
            "HORIZONTALHITTINGPOINT",   //HORIZONTALHITTINGPOINT
            "VERTICALHITTINGPOINT",     //VERTICALHITTINGPOINT
            "FACEAXIS",     //FACEAXIS
            "EFFECTIVELOFT",    //EFFECTIVELOFT
            "CLOSINGRATE",  //CLOSINGRATE
            "SMASHFACTOR",  //SMASHFACTOR
            "CARRY",        //CARRY
            "OFFLINE",      //OFFLINE
            "TOTALDISTANCE",    //TOTALDISTANCE
            "DECENTANGLE",      //DECENTANGLE
            "PEAKHEIGHT",   //PEAKHEIGHT
        };
    }
}
