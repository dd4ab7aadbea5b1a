/*
 * Length units available for measurement values, from millimetre to yard.
 */
namespace FOCUSLE.Model
{
    public enum LengthUnit
    {
        Meter,
        Feet,
        Yard,
        Centimeter,
        Inch,
        MILLIMETER,
    }
}
