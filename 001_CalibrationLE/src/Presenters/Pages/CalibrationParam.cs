/*
 * Carries the stance side and upside-down flag that each wizard page receives in Activate.
 */
namespace CalibrationLE.Presenters.Pages
{
    // 左右の構えと上下反転を指定するデータ構造
    public class CalibrationParam
    {
        public bool RightStance = false;
        public bool UpsideDown = false;
    }
}
