/*
 * Defines the wizard window a presenter drives: navigation, shown and closing events, enabling the
 * next and previous buttons, switching pages by index, progress and error display, and yes/no
 * prompts that return the user's answer.
 */
using System;
using System.Windows.Forms;
using FOCUSLE.Integration;
using FOCUSLE.Model;

namespace CalibrationLE.View
{
    public interface IWizardView
    {
        event EventHandler NextClicked;
        event EventHandler PreviousClicked;
        event EventHandler CancelClicked;
        event EventHandler ViewShown;
        event FormClosingEventHandler FormClosing; // 画面の右上×ボタンの押下等でクローズ時

        bool IsNextButtonEnabled { get; set; }
        bool IsPreviousButtonEnabled { get; set; }

        void SetTextToDisplay(); // ローカライズを行い各コントロールのテキストを更新する
        void ShowPage(int index);

        void btnNextResume();
        void btnNextPause();
        void ShowProgress(string message);
        void HideProgress();
        void CloseWizard();
        void ShowError(string message);
        bool ShowYesNoDialog(string message);
        bool AskUserYesNo(string message);
    }
}
