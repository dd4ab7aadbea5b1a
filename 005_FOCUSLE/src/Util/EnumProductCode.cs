/*
 * Product codes as distinct bit values (1, 16, 256), so they can be OR-ed together.
 */
namespace FOCUSLE.Util
{
    public enum EnumProductCode
    {
        Library = 1,
        Calibration = (1 << 4),
        Focus = (1 << 8)
    }
}
