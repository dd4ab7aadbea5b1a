/*
 * Maps paper sizes to their millimetre dimensions and converts between enum values, strings and
 * the half-lengths in metres that CalibrationInfo.SetCalibration uses as corner coordinates. A2
 * has dimensions but no string of its own: GetString returns LETTER for it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FOCUSLE.Model
{
    public static class PaperSize
    {
        public enum Enum
        {
            A4 = 0,
            LETTER,
            A2
        };

        public const string A4 = "A4";
        public const string Letter = "LETTER";
        private static readonly Dictionary<Enum, Size> _enumToSizeMM =
            new Dictionary<Enum, Size>
            {
                { Enum.A4, new Size(210, 297) },
                { Enum.LETTER, new Size(216, 279) },
                { Enum.A2, new Size(420, 594) },
            };

        /// <summary>
        /// The long side (Size.Height) gives X and the short side gives Z, halved and converted to
        /// metres: A4 yields 297/1000/2 = 0.1485 and 210/1000/2 = 0.105, LETTER yields 0.1395 and
        /// 0.108.
        /// </summary>
        public static float GetHalfLengthOfXm(Enum paper) =>
            _enumToSizeMM[paper].Height / 1000.0f / 2.0f;
        public static float GetHalfLengthOfZm(Enum paper) =>
            _enumToSizeMM[paper].Width / 1000.0f / 2.0f;
        /// <summary>
        /// Exact float match against ±0.1485, the metre value SetCalibration writes to Ideal X for
        /// A4; any other value maps to LETTER.
        /// </summary>
        public static Enum GetEnumFromIdealLeftTopXm(float x)
        {
            float a4_x = GetHalfLengthOfXm(Enum.A4);
            if (x == a4_x || x == -a4_x)
                return Enum.A4;
            return Enum.LETTER;
        }
        public static string GetString(Enum e) =>
            (e == Enum.A4) ? A4 : Letter;
        public static string GetStringFromIdealLeftTopXm(float x) =>
            GetString(GetEnumFromIdealLeftTopXm(x));
        public static Enum GetEnum(string str)
        {
            if (A4 == str)
                return Enum.A4;
            if (Letter == str)
                return Enum.LETTER;
            // Any string other than the two constants, including null, throws.
            throw new NotImplementedException("PaperSize:" + str);
        }
    }
}
