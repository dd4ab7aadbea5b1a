/*
 * Numeric codes for a club's category and for a club index.
 */
namespace Projection.WrapperIndirection.Club
{
    public enum EnumCategory
    {
        Unknown = 0,
        Driver = 1,
        Iron = 2,
    }

    public enum EnumIndex
    {
        /// <summary>
        /// Zero, so a default or unset index reads as Master.
        /// </summary>
        Master = 0,
        A = 1,
        B = 2,
        C = 3,
        D = 4,
        E = 5,
    }
}
