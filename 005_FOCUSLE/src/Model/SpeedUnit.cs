/*
 * Speed unit options for measurement values; three members in total.
 */
namespace FOCUSLE.Model
{
    public enum SpeedUnit
    {
        METER_SEC,
        MILE_HOUR,
        KM_HOUR,
    }
}
