/*
 * Lets a test device raise a ball-status event on demand, with the ball present or absent.
 */
namespace CalibrationLE.Presenters.Pages
{
    public interface ITESTDEVICE
    {
        void FireOnBallStatus(bool exist = true);
    }
}
