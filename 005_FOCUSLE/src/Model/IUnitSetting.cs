/*
 * Reports the currently selected unit and the display text for a unit.
 */
namespace FOCUSLE.Model
{
    public interface IUnitSetting<TUnitEnum>
    {
        TUnitEnum GetCurrent();

        string GetDispString(TUnitEnum unit);
    }
}
