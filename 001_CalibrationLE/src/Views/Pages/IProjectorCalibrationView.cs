/*
 * Contract for a wizard page holding paper size, rotation and field of view.
 */
using System;

namespace CalibrationLE.Views.Pages
{
    public interface IProjectorCalibrationView : IWizardPageView
    {
        string PaperSize { get; set; }
        int Rotation { get; set; }
        int FieldOfView { get; set; }
        /// <summary>
        /// Enlarge, shrink and both rotation directions each raise separate press and release
        /// events, while the two paper sizes raise single click events.
        /// </summary>
        event EventHandler EnlargeButtonMouseDown;
        event EventHandler EnlargeButtonMouseUp;
        event EventHandler ShrinkButtonMouseDown;
        event EventHandler ShrinkButtonMouseUp;
        event EventHandler ClockwiseButtonMouseDown;
        event EventHandler ClockwiseButtonMouseUp;
        event EventHandler CounterclockwiseButtonMouseDown;
        event EventHandler CounterclockwiseButtonMouseUp;
        event EventHandler A4Clicked;
        event EventHandler LetterClicked;
        void SetTextToDisplay();
    }
}
