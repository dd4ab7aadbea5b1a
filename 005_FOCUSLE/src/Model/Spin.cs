/*
 * Handles spin rate, which has a single unit, RPM. SpinConverter passes values through unchanged
 * and names RPM as the base unit. SpinSetting labels spin with the localized RPM text. The two
 * quantity types differ only in whether a left or right word is added.
 */
using FOCUSLE.Util;
using System;
using System.Collections.Generic;
using System.Text;

namespace FOCUSLE.Model
{
    /// <summary>
    /// 回転数の単位変換クラス
    /// すり合わせの結果、変換は一つのみ、基本単位へかつ逆変換が必要だが基本単位と同じたRPMのみである。
    /// その為、直接処理が書かれている
    /// </summary>
    public class SpinConverter : IUnitConverter<SpinUnit>
    {
        readonly string RPM_STR = "RPM";

        public string GetBaseUnitName()
        {
            return RPM_STR;
        }

        public IEnumerable<string> GetSupportedUnits() => System.Enum.GetNames(typeof(SpinUnit));

        /// <summary>
        /// The conversion is an identity, so the unit argument has no effect and a value reads the
        /// same under any setting.
        /// </summary>
        public float ConvertToBase(float value, SpinUnit unit)
        {
            return value;
        }

        public float ConvertFromBase(float baseValue, SpinUnit unit)
        {
            return baseValue;
        }
    }

    public class SpinSetting : IUnitSetting<SpinUnit>
    {
        private SpinUnit Current;
        public SpinUnit GetCurrent()
        {
            return Current;
        }

        /// <summary>
        /// Returns "RPM" whatever unit is passed, and creates a new converter on each call.
        /// </summary>
        public string GetID(SpinUnit unit)
        {
            SpinConverter spinConverter = new SpinConverter();
            return spinConverter.GetBaseUnitName();
        }

        public string GetDispString(SpinUnit unit)
        {
            // The label lookup uses the RPM ID no matter which unit is passed in.
            return LanguageManager.Instance.GetString(GetID(SpinUnit.RPM));
        }
    }
    /// <summary>
    /// 回転数の計測値を扱うクラス 
    /// </summary>
    public class SpinQuantity : QuantityWithUnit<SpinConverter, SpinUnit, SpinSetting>
    {
        public SpinQuantity(SpinSetting setting, SpinUnit unit, float? value = null): base(setting, 0, unit, value)
        {
            UnitConverter = new SpinConverter();
        }
    }
    /// <summary>
    /// 回転数は左右で回転しているので表現できるようにした
    /// </summary>
    public class SpinRightLeftQuantity : QuantityWithUnitAndSuffix<SpinConverter, SpinUnit, SpinSetting, RightLeftSuffix>
    {
        /// <summary>
        /// Uses precision 0 like SpinQuantity. RightLeftSuffix words replace the minus sign of
        /// negative spin.
        /// </summary>
        public SpinRightLeftQuantity(SpinSetting setting, SpinUnit unit, float? value = null) : base(setting, 0, unit, value)
        {
            UnitConverter = new SpinConverter();
            Suffix = new RightLeftSuffix();
        }
    }
}
