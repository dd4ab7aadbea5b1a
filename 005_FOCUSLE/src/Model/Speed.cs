/*
 * Handles speed units: it maps each unit to its language-table ID, converts through meters per
 * second, holds the current display unit and defines a speed quantity. Unlike the length and angle
 * converters, SpeedConverter stores factors for leaving the base unit. It therefore multiplies in
 * ConvertFromBase and divides in ConvertToBase.
 */
using FOCUSLE.Util;
using System.Collections.Generic;

namespace FOCUSLE.Model
{
    /// <summary>
    /// 単位のIDの取得の仕方が統一されていないので、対応した。
    /// </summary>
    public static class SpeedUnitId
    {
        public const string Meter_Sec = "METER_SEC";
        public const string Mile_Hour = "MILE_HOUR";
        public const string KM_HOUR = "KM_HOUR";

        private static readonly Dictionary<SpeedUnit, string> Enum2Id = new Dictionary<SpeedUnit, string>
        {
            { FOCUSLE.Model.SpeedUnit.METER_SEC, Meter_Sec },
            { FOCUSLE.Model.SpeedUnit.MILE_HOUR, Mile_Hour },
            { FOCUSLE.Model.SpeedUnit.KM_HOUR, KM_HOUR }
        };
        /// <summary>
        /// A unit that is not in Enum2Id throws KeyNotFoundException.
        /// </summary>
        public static string GetId(SpeedUnit unit) => Enum2Id[unit];
    }

    /// <summary>
    /// 速度の単位を変換するクラス。
    /// 特定の単位から特定の単位に変換して欲しいのではなく、基底単位への変換と逆変換したものの両方のインターフェースが欲しかったので、対応した。    
    /// </summary>
    public class SpeedConverter : IUnitConverter<SpeedUnit>
    {
        /// <summary>
        /// Units per m/s, the reverse of the length factors, so multiplying converts away from
        /// the base.
        /// </summary>
        private static readonly Dictionary<SpeedUnit, float> FromBaseFactor = new Dictionary<SpeedUnit, float>
        {
            { SpeedUnit.METER_SEC, 1.0f },
            { SpeedUnit.MILE_HOUR, 2.23693629f },
            { SpeedUnit.KM_HOUR, 3.6f }
        };
        /// <summary>
        /// Example: 10 m/s gives 22.37 miles per hour or 36 km/h.
        /// </summary>
        public float ConvertFromBase(float baseValue, SpeedUnit unit)
        {
            return baseValue * FromBaseFactor[unit];
        }

        public float ConvertToBase(float value, SpeedUnit unit)
        {
            // Example: 36 km/h / 3.6 = 10 m/s.
            return value / FromBaseFactor[unit];
        }

        public string GetBaseUnitName()
        {
            // Returns the localized label for meters per second, not the enum name that the length
            // and angle converters return.
            return LanguageManager.Instance.GetString(SpeedUnitId.GetId(FOCUSLE.Model.SpeedUnit.METER_SEC));
        }

        public IEnumerable<string> GetSupportedUnits() => System.Enum.GetNames(typeof(SpeedUnit));
    }

    public class SpeedSetting : IUnitSetting<SpeedUnit>
    {
        // 　設定の値を保持するメンバ
        private SpeedUnit Current;
        /// <summary>
        /// Each GetValue call on a quantity that shares this setting reads this value again.
        /// </summary>
        public void SetCurrent(SpeedUnit unit)
        {
            Current = unit;
        }

        public SpeedUnit GetCurrent()
        {
            return Current;
        }

        public string GetDispString(SpeedUnit unit)
        {
            return LanguageManager.Instance.GetString(SpeedUnitId.GetId(unit));
        }
    }
    /// <summary>
    /// 速度の計測値を扱うクラス 
    /// </summary>
    public class SpeedQuantity : QuantityWithUnit<SpeedConverter, SpeedUnit, SpeedSetting>
    {
        /// <summary>
        /// Speed quantities use precision 1. The converter is assigned here because the base
        /// constructor leaves it unset.
        /// </summary>
        public SpeedQuantity(SpeedSetting setting, SpeedUnit unit, float? value = null): base(setting, 1, unit, value)
        {
            UnitConverter = new SpeedConverter();
        }
    }
}
