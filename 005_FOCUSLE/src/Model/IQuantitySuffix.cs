/*
 * Returns separate suffix text for the positive and negative sides.
 */
namespace FOCUSLE.Model
{
    /// <summary>
    /// +サイドの文字を任意できる用にinterfaceを新設
    /// </summary>
    public interface IQuantitySuffix
    {
        string GetPositive();
        string GetNegative();
    }
}
