/*
 * Contract for a wizard page that calibrates an external device against the projector: it holds
 * two float coordinate pairs, raises press and release events for four move directions, and shows
 * explanation images and ball-detection messages.
 */
using System;

namespace CalibrationLE.Views.Pages
{
    public interface IExtDeviceCalibrationView : IWizardPageView
    {
        float ExtDeviceX { get; set; }
        float ExtDeviceY { get; set; }

        float ProjectorX { get; set; }
        float ProjectorY { get; set; }
        /// <summary>
        /// Press and release are separate events, so a listener can tell when a press starts and
        /// ends.
        /// </summary>
        event EventHandler MoveLeftButtonMouseDown;
        event EventHandler MoveLeftButtonMouseUp;
        event EventHandler MoveRightButtonMouseDown;
        event EventHandler MoveRightButtonMouseUp;
        event EventHandler MoveUpButtonMouseDown;
        event EventHandler MoveUpButtonMouseUp;
        event EventHandler MoveDownButtonMouseDown;
        event EventHandler MoveDownButtonMouseUp;
        event EventHandler TESTBUTTONCLICKED;
        void SetTextToDisplay();
        void ShowExplain(int page, bool rightStance);
        int GetImageListCount();
        void SetExplainImageIndex(int index);
        
        void SetExplainPutBallImage(int page);
        void BallDetectStatus(string msg);

    }
}
