/*
 * Spin unit enum whose only member is RPM.
 */
namespace FOCUSLE.Model
{
    public enum SpinUnit
    {
        RPM,
    }
}
