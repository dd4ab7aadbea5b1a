/*
 * Defines length units for measured values: a string ID for each unit, conversion through meters,
 * the current display unit, and quantity types built on these. LengthConverter scales a value into
 * meters and back. LengthSetting holds the chosen unit and resolves its label through LengthUnitId
 * and LanguageManager. The quantity classes wire both into QuantityWithUnit, so a value given in
 * one unit reads out in the setting's unit.
 */
using FOCUSLE.Util;
using System.Collections.Generic;

namespace FOCUSLE.Model
{
    public static class LengthUnitId
    {
        public const string Meter = "METER";
        public const string Feet = "FEET";
        public const string Yard = "YARD";
        public const string Centimeter = "CM";
        public const string Inch = "INCH";
        public const string MILLIMETER = "MILLIMETER";

        // enumとIDの変換用Dictionary
        private static readonly Dictionary<LengthUnit, string> _enumToId = new Dictionary<LengthUnit, string>
        {
            { LengthUnit.Meter, Meter },
            { LengthUnit.Feet, Feet },
            { LengthUnit.Yard, Yard },
            { LengthUnit.Centimeter, Centimeter },
            { LengthUnit.Inch, Inch },
            { LengthUnit.MILLIMETER, MILLIMETER }
        };

        /// <summary>
        /// Reverse of _enumToId. Both tables must list the same pairs for GetId and GetUnit to
        /// round-trip.
        /// </summary>
        private static readonly Dictionary<string, LengthUnit> _idToEnum = new Dictionary<string, LengthUnit>
        {
            { Meter, LengthUnit.Meter },
            { Feet, LengthUnit.Feet },
            { Yard, LengthUnit.Yard },
            { Centimeter, LengthUnit.Centimeter },
            { Inch, LengthUnit.Inch },
            { MILLIMETER, LengthUnit.MILLIMETER }
        };
        public static string GetId(LengthUnit unit) => _enumToId[unit];
        /// <summary>
        /// An ID that is not in the table throws KeyNotFoundException. The lookup is
        /// case-sensitive, so "meter" fails.
        /// </summary>
        public static LengthUnit GetUnit(string id) => _idToEnum[id];
    }

    /// <summary>
    /// 単位を変換するクラス 特定の単位から特定の単位に変換して欲しいのではなく、基底単位への変換と逆変換したものの両方のインターフェースが欲しかったので、対応した。    
    /// </summary>
    public class LengthConverter : IUnitConverter<LengthUnit>
    {
        /// <summary>
        /// Meters per unit. Example: 100 yards * 0.9144 = 91.44 m, and 91.44 / 0.3048 = 300 feet.
        /// </summary>
        private static readonly Dictionary<LengthUnit, float> _toBaseFactors = new Dictionary<LengthUnit, float>
        {
            { LengthUnit.Meter, 1.0f },
            { LengthUnit.Feet, 0.3048f },
            { LengthUnit.Yard, 0.9144f },
            { LengthUnit.Centimeter, 0.01f },
            { LengthUnit.Inch, 0.0254f },
            {LengthUnit.MILLIMETER, 0.001f }
        };
        
        public float ConvertToBase(float value, LengthUnit unit)
        {
            return value * _toBaseFactors[unit];
        }

        public float ConvertFromBase(float baseValue, LengthUnit unit)
        {
            return baseValue / _toBaseFactors[unit];
        }

        public string GetBaseUnitName() => LengthUnit.Meter.ToString();

        public IEnumerable<string> GetSupportedUnits() => System.Enum.GetNames(typeof(LengthUnit));
    }

    public class LengthSetting: IUnitSetting<LengthUnit>
    {
        // 　設定の値を保持するメンバ
        private LengthUnit Current;
        /// <summary>
        /// A change here affects every quantity that holds this setting, because GetValue reads the
        /// current unit on each call.
        /// </summary>
        public void SetCurrent(LengthUnit unit)
        {
            Current = unit;
        }

        public LengthUnit GetCurrent()
        {
            return Current;
        }

        public string GetDispString(LengthUnit unit)
        {
            return LanguageManager.Instance.GetString(LengthUnitId.GetId(unit));
        }
    }

    /// <summary>
    /// 長さの計測値を扱うクラス 
    /// </summary>
    public class LengthQuantity : QuantityWithUnit<LengthConverter,LengthUnit, LengthSetting>
    {
        /// <summary>
        /// The base constructor leaves UnitConverter unset, so it is assigned here before GetValue
        /// can use it.
        /// </summary>
        public LengthQuantity(LengthSetting setting, LengthUnit unit, int precision, float? value = null): base(setting, precision, unit, value)
        {
            UnitConverter = new LengthConverter();
        }
    }

    /// <summary>
    /// "左右"に対応する値を扱うクラス 例　[左右]クラブパス：97.35 [左右]
    /// </summary>
    public class LengthRightLeftQuantity : QuantityWithUnitAndSuffix<LengthConverter, LengthUnit, LengthSetting,RightLeftSuffix>
    {
        /// <summary>
        /// Precision is fixed at 1 here. The suffix supplies the left or right word that replaces
        /// the minus sign in ToString.
        /// </summary>
        public LengthRightLeftQuantity(LengthSetting setting, LengthUnit unit,float? value = null):base(setting, 1, unit, value) 
        {
            UnitConverter = new LengthConverter();
            Suffix = new RightLeftSuffix();
        }
    }
}
