/*
 * Concrete length and angle quantities, each fixing a converter, unit and setting type on a
 * generic base and, for all but AngleQuantity, a direction suffix type. Every constructor forwards
 * its setting, the literal 1, the unit and an optional value to the base, then assigns a new
 * converter and, where the base takes one, a new suffix. Because the base constructor finishes
 * before these assignments run, this code has not yet set UnitConverter or Suffix while the base
 * constructor executes.
 */
using FOCUSLE.Util;

namespace FOCUSLE.Model
{
    public class LengthHighLowQuantity : QuantityWithUnitAndSuffix<LengthConverter, LengthUnit, LengthSetting, HighLowSuffix>
    {
        public LengthHighLowQuantity(LengthSetting setting, LengthUnit unit, float? value = null)
            : base(setting, 1, unit, value)
        {
            // A fresh converter is created per instance, so no two quantities share one converter
            // object.
            UnitConverter = new LengthConverter();
            Suffix = new HighLowSuffix();
        }
    }

    public class LengthToeHeelQuantity : QuantityWithUnitAndSuffix<LengthConverter, LengthUnit, LengthSetting, HeelToeSuffix>
    {
        public LengthToeHeelQuantity(LengthSetting setting, LengthUnit unit, float? value = null)
            : base(setting, 1, unit, value)
        {
            UnitConverter = new LengthConverter();
            Suffix = new HeelToeSuffix();
        }
    }

    /// <summary>
    /// Derives from QuantityWithUnit rather than the suffix variant, so only a converter is
    /// assigned and no direction suffix is attached.
    /// </summary>
    public class AngleQuantity : QuantityWithUnit<AngleConverter, AngleUnit, AngleSetting>
    {
        public AngleQuantity(AngleSetting setting, AngleUnit unit, float? val = null)
            : base(setting, 1, unit, val)
        {
            UnitConverter = new AngleConverter();
        }
    }

    /// <summary>
    /// The angle types from here on differ from each other only in the suffix type argument and the
    /// suffix instance they create.
    /// </summary>
    public class AngleInOutQuantity : QuantityWithUnitAndSuffix<AngleConverter, AngleUnit, AngleSetting, InOutSuffix>
    {
        public AngleInOutQuantity(AngleSetting setting, AngleUnit unit, float? val = null) 
            : base(setting, 1, unit, val)
        {
            UnitConverter = new AngleConverter();
            Suffix = new InOutSuffix();

        }
    }

    public class AngleUpDownQuantity : QuantityWithUnitAndSuffix<AngleConverter, AngleUnit, AngleSetting, UpDownSuffix>
    {
        public AngleUpDownQuantity(AngleSetting setting, AngleUnit unit, float? val = null)
            : base(setting, 1, unit, val)
        {
            UnitConverter = new AngleConverter();
            Suffix = new UpDownSuffix();

        }
    }

    public class AngleLeftRightQuantity : QuantityWithUnitAndSuffix<AngleConverter, AngleUnit, AngleSetting, LeftRightSuffix>
    {
        public AngleLeftRightQuantity(AngleSetting setting, AngleUnit unit, float? val = null)
            : base(setting, 1, unit, val)
        {
            UnitConverter = new AngleConverter();
            Suffix = new LeftRightSuffix();

        }
    }

    /// <summary>
    /// Left-right and right-left are separate types that differ only in which suffix class they
    /// assign, so choosing the class chooses the suffix.
    /// </summary>
    public class AngleRightLeftQuantity : QuantityWithUnitAndSuffix<AngleConverter, AngleUnit, AngleSetting, RightLeftSuffix>
    {
        public AngleRightLeftQuantity(AngleSetting setting, AngleUnit unit, float? val = null)
            : base(setting, 1, unit, val)
        {
            UnitConverter = new AngleConverter();
            Suffix = new RightLeftSuffix();

        }
    }

    public class AngleOpenCloseQuantity : QuantityWithUnitAndSuffix<AngleConverter, AngleUnit, AngleSetting, OpenCloseSuffix>
    {
        public AngleOpenCloseQuantity(AngleSetting setting, AngleUnit unit, float? val = null)
            : base(setting, 1, unit, val)
        {
            UnitConverter = new AngleConverter();
            Suffix = new OpenCloseSuffix();

        }
    }
}
