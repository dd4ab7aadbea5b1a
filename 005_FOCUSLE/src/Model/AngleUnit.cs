/*
 * Angle units for measurement values: degrees or radians.
 */
namespace FOCUSLE.Model
{
    public enum AngleUnit
    {
        Degree,
        Radian,
    }

}
