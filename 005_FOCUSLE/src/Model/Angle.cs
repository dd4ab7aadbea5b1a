/*
 * Converts angle values between radians, the base unit, and degrees, and maps an angle unit to a
 * localized display label. AngleConverter multiplies by a per-unit factor to reach radians and
 * divides by it to leave them, while AngleSetting turns a unit into a language-table ID and looks
 * that ID up through LanguageManager.
 */
using FOCUSLE.Util;
using System;
using System.Collections.Generic;
using System.Text;

namespace FOCUSLE.Model
{
    /// <summary>
    /// 角度を表す単位の変換クラス
    /// 純粋に変換のためのクラス。
    /// </summary>
    public class AngleConverter : IUnitConverter<AngleUnit>
    {
        /// <summary>
        /// Radians per unit. Example for Degree: 180 * 0.0174532924 ≈ 3.1416 radians, and dividing
        /// by the same factor gives 180 again.
        /// </summary>
        private static readonly Dictionary<AngleUnit, float> _toBaseFactors = new Dictionary<AngleUnit, float>
        {
            { AngleUnit.Radian, 1.0f },
            { AngleUnit.Degree, 0.0174532924f }
        };
        public string GetBaseUnitName()
        {
            return AngleUnit.Radian.ToString();
        }

        public IEnumerable<string> GetSupportedUnits() => System.Enum.GetNames(typeof(AngleUnit));

        public float ConvertToBase(float value, AngleUnit unit)
        {
            // An enum value that is not in the factor table throws KeyNotFoundException.
            return value * _toBaseFactors[unit];
        }

        public float ConvertFromBase(float baseValue, AngleUnit unit)
        {
            return baseValue / _toBaseFactors[unit];
        }
    }

    public class AngleSetting: IUnitSetting<AngleUnit>
    {
        private AngleUnit Current;
        public AngleUnit GetCurrent()
        {
            return this.Current;
        }

        public string GetID(AngleUnit unit) 
        {
            switch (unit)
            {
                case AngleUnit.Degree:
                    return "ANGLE_DEGREE";
                case AngleUnit.Radian:
                    return "ANGLE_RADIAN";
                default:
                    // Any unit other than the two named ones falls back to the radian ID.
                    return "ANGLE_RADIAN";
            }
        }

        public string GetDispString(AngleUnit unit)
        {
            return LanguageManager.Instance.GetString(GetID(unit));
        }
    }
}
