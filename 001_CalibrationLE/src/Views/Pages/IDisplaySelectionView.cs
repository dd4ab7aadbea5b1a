/*
 * Extends the page view for choosing a display. It raises change, stance and upside-down events,
 * exposes the display name along with floor-projection, upside-down and stance flags, and can
 * enable or disable the change control.
 */
using CalibrationLE.View;
using System;

namespace CalibrationLE.Views.Pages
{
    public interface IDisplaySelectionView : IWizardPageView
    {
        event EventHandler ChangeClicked;
        event EventHandler UpsideDownChanged;
        event EventHandler StanceChanged;
        string MyDisplayName { get; }
        bool IsFloorProjection { get; set; }
        bool UpsideDown { get; set; }
        bool RightStance { get; set; }
        void EnableSelectChange();
        void DisableSelectChange();
        void SetTextToDisplay(); // ローカライズを行い各コントロールのテキストを更新する
        void SetButtonExplanation();
    }
}
