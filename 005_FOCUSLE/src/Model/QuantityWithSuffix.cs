/*
 * Supplies direction words for signed measurements, and a quantity type that prints them in place
 * of a minus sign. Each suffix class returns a localized word for negative values and one for
 * positive values through LanguageManager. QuantityWithUnitAndSuffix takes the text from its base
 * class and appends the word chosen by the sign of the value.
 */
using FOCUSLE.Util;

namespace FOCUSLE.Model
{
    /// <summary>
    /// "左右","開閉","近遠","上下","つまさき踵"を単位側に持たせるために作った。
    /// Note: [左右]は、Context次第なので注意
    /// </summary>
    public class RightLeftSuffix: IQuantitySuffix
    {
        public string GetNegative()
        {
            return LanguageManager.Instance.GetString("QS_LEFT");
        }

        public string GetPositive()
        {
            return LanguageManager.Instance.GetString("QS_RIGHT");
        }

    }

    /// <summary>
    /// Uses the same words as RightLeftSuffix with the signs swapped: negative reads right,
    /// positive reads left.
    /// </summary>
    public class LeftRightSuffix : IQuantitySuffix
    {
        public string GetNegative()
        {
            return LanguageManager.Instance.GetString("QS_RIGHT");
        }

        public string GetPositive()
        {
            return LanguageManager.Instance.GetString("QS_LEFT");
        }

    }
    public class InOutSuffix : IQuantitySuffix
    {
        public string GetNegative()
        {
            return LanguageManager.Instance.GetString("QS_OUT");
        }

        public string GetPositive()
        {
            return LanguageManager.Instance.GetString("QS_IN");
        }
    }
    public class UpDownSuffix : IQuantitySuffix
    {
        public string GetNegative()
        {
            return LanguageManager.Instance.GetString("QS_DOWN");
        }

        public string GetPositive()
        {
            return LanguageManager.Instance.GetString("QS_UP");
        }
    }
    public class OpenCloseSuffix : IQuantitySuffix
    {
        public string GetNegative()
        {
            return LanguageManager.Instance.GetString("QS_CLOSE");
        }

        public string GetPositive()
        {
            return LanguageManager.Instance.GetString("QS_OPEN");
        }
    }
    // つまさき―かかと
    public class HeelToeSuffix : IQuantitySuffix
    {
        /// <summary>
        /// Negative values read as toe and positive values as heel.
        /// </summary>
        public string GetNegative()
        {
            return LanguageManager.Instance.GetString("QS_TOE");
        }

        public string GetPositive()
        {
            return LanguageManager.Instance.GetString("QS_HEEL");
        }
    }
    // 高い低い(スイング面に対して)
    public class HighLowSuffix: IQuantitySuffix
    {
        public string GetNegative()
        {
            return LanguageManager.Instance.GetString("QS_LOW");
        }

        public string GetPositive()
        {
            return LanguageManager.Instance.GetString("QS_HIGH");
        }
    }
    // Suffix付きのQuantityクラス　例：QuantityWithUnitAndSuffix<LengthConverter, LengthUnit, LengthSetting, InOutSuffix>　これによってQuantityの長さ、その長さの単位、長さの単位の変換、長さの付加情報、設定についても定義できる。単位に対しては値変換に使われる変換のクラス、付加情報に対しては単位を付与するメソッドを持つ。(だいぶ複雑になった。。。もっと簡単なやり方はないのだろうか。。。)
    public class QuantityWithUnitAndSuffix<TUnitConverter, TUnitEnum, TUnitSetting, TSuffix>: QuantityWithUnit<TUnitConverter, TUnitEnum, TUnitSetting>
        where TUnitConverter : IUnitConverter<TUnitEnum>
        where TUnitEnum : System.Enum
        where TUnitSetting : IUnitSetting<TUnitEnum>
        where TSuffix : IQuantitySuffix
    {
        /// <summary>
        /// Derived constructors assign this. ToString calls it for any non-null value, so a derived
        /// type must set it before ToString is used.
        /// </summary>
        protected TSuffix Suffix;
        public QuantityWithUnitAndSuffix(TUnitSetting setting, int precision, TUnitEnum unit, float? val = null) : base(setting, precision, unit, val)
        {
        }

        /// <summary>
        /// Example with RightLeftSuffix: a value of -3.2 whose base text is "-3.2" becomes "3.2", a
        /// space and the QS_LEFT word, and a positive value gets the QS_RIGHT word. Zero counts as
        /// positive, and a null value gets no suffix.
        /// </summary>
        public override string ToString()
        {
            string baseString = base.ToString();

            if (this.Value != null)
            {
                // The sign is taken from the stored value, not from GetValue. The converters shown
                // scale by positive factors or not at all, so the sign is the same either way.
                if (this.Value < 0)
                {
                    // negativeのときは"-"があるので取り除く。
                    if('-' == baseString[0])
                    {
                        // Only a leading minus is removed, and the word after the number carries
                        // the direction instead.
                        baseString = baseString.Substring(1);
                    }
                    baseString = baseString +" "+ Suffix.GetNegative();
                }
                else
                {
                    baseString = baseString + " " + Suffix.GetPositive();
                }
            }

            return baseString;
        }


    }
}
