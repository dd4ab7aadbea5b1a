using System;

namespace FOCUSLE.Model
{
    /// <summary>
    /// 単位ありの計測値を扱うクラス Quantityに単位を付与する
    /// </summary>
    /// <typeparam name="TUnitConverter"></typeparam>
    /// <typeparam name="TUnitEnum"></typeparam>
    /// <typeparam name="TUnitSetting"></typeparam>
    public class QuantityWithUnit<TUnitConverter, TUnitEnum, TUnitSetting>: Quantity
        where TUnitConverter : IUnitConverter<TUnitEnum>
        where TUnitEnum : Enum
        where TUnitSetting : IUnitSetting<TUnitEnum>
    {
        protected TUnitEnum Unit;

        protected TUnitConverter UnitConverter;

        protected TUnitSetting UnitSetting;
        /// <summary>
        /// Stores the unit the value is given in and the setting. Derived constructors assign
        /// UnitConverter; ToString shows the bare number without unit text.
        /// </summary>
        public QuantityWithUnit(TUnitSetting setting, int precision, TUnitEnum unit, float? val=null): base(precision, val)
        {
            this.Unit = unit;
            this.UnitSetting = setting;
        }

        /// <summary>
        /// The value in the setting's current unit, e.g. 100 given in meters reads 109.36 when the
        /// setting is yards.
        /// </summary>
        public override float? GetValue()
        {
            if (this.Value == null)
            {
                return null;
            }
            return UnitConverter.ConvertFromBase(UnitConverter.ConvertToBase((float)this.Value, Unit), UnitSetting.GetCurrent());
        }
    }
}
