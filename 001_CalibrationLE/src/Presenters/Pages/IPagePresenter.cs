/*
 * Contract shared by the wizard page presenters. Activate receives the calibration info and stance
 * parameters, CanProceedAsync reports whether the page may move on, and Deactivate runs when the
 * page is left.
 */
using CalibrationLE.View;
using FOCUSLE.Model;
using System.Threading.Tasks;

namespace CalibrationLE.Presenters.Pages
{
    //---------------------------------------
    // プレゼンタークラスに持たせることにするメンバは以下のパターンとする
    // プレゼン内でViewのインスタンスが必要な場合、コンストラクタに持たせ内部で保持する
    // 上記以外のインスタンスが必要な場合、Activate時に引数で渡す
    public interface IPagePresenter
    {
        void Activate(CalibrationInfo info, CalibrationParam cp);
        Task<bool> CanProceedAsync();
        void Deactivate();
    }
}
