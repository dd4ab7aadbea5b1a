/*
 * Adjusts the projected paper frame: a paper size choice plus press-and-hold buttons to enlarge or
 * shrink it and turn it either way. Each button raises a down event on press and an up event on
 * release, and the paper buttons raise a click. The presenter writes PaperSize, FieldOfView and
 * Rotation, and any one of them redraws all three value labels. The two numbers are kept as
 * integers and shown scaled: field of view divided by 10, rotation by 32. Nothing here goes
 * through OnUi, so the setters must run on the UI thread.
 */
using System;
using System.Windows.Forms;

namespace CalibrationLE.Views.Pages
{
    /// <summary>
    /// Page for the projected paper frame: paper size, enlarge / shrink (field of view, x10) and
    /// turn (rotation, x32) while held.
    /// </summary>
    public class ProjectorCalibrationView : WizardPageView, IProjectorCalibrationView
    {
        public event EventHandler EnlargeButtonMouseDown;
        public event EventHandler EnlargeButtonMouseUp;
        public event EventHandler ShrinkButtonMouseDown;
        public event EventHandler ShrinkButtonMouseUp;
        public event EventHandler ClockwiseButtonMouseDown;
        public event EventHandler ClockwiseButtonMouseUp;
        public event EventHandler CounterclockwiseButtonMouseDown;
        public event EventHandler CounterclockwiseButtonMouseUp;
        public event EventHandler A4Clicked;
        public event EventHandler LetterClicked;

        private readonly Label _explain;
        private readonly Button _btnA4 = NewButton("btnA4");
        private readonly Button _btnLetter = NewButton("btnLetter");
        private readonly Button _btnEnlarge;
        private readonly Button _btnShrink;
        private readonly Button _btnClockwise;
        private readonly Button _btnCounterclockwise;
        private readonly Label _lblPaperSize = new Label { AutoSize = true };
        private readonly Label _lblFieldOfView = new Label { AutoSize = true };
        private readonly Label _lblRotation = new Label { AutoSize = true };
        /// <summary>
        /// Starts as A4, and both numbers start at 0, until the presenter writes them.
        /// </summary>
        private string _paperSize = FOCUSLE.Model.PaperSize.A4;
        private int _fieldOfView;
        private int _rotation;

        public ProjectorCalibrationView()
        {
            _btnEnlarge = NewHoldButton("btnEnlarge", () => EnlargeButtonMouseDown?.Invoke(this, EventArgs.Empty), () => EnlargeButtonMouseUp?.Invoke(this, EventArgs.Empty));
            _btnShrink = NewHoldButton("btnShrink", () => ShrinkButtonMouseDown?.Invoke(this, EventArgs.Empty), () => ShrinkButtonMouseUp?.Invoke(this, EventArgs.Empty));
            _btnClockwise = NewHoldButton("btnClockwise", () => ClockwiseButtonMouseDown?.Invoke(this, EventArgs.Empty), () => ClockwiseButtonMouseUp?.Invoke(this, EventArgs.Empty));
            _btnCounterclockwise = NewHoldButton("btnCounterclockwise", () => CounterclockwiseButtonMouseDown?.Invoke(this, EventArgs.Empty), () => CounterclockwiseButtonMouseUp?.Invoke(this, EventArgs.Empty));
            _btnA4.Click += (s, e) => A4Clicked?.Invoke(this, EventArgs.Empty);
            _btnLetter.Click += (s, e) => LetterClicked?.Invoke(this, EventArgs.Empty);

            _explain = AddLabel();
            // Each row holds its buttons followed by the label showing the current value.
            AddRow(_btnA4, _btnLetter, _lblPaperSize);
            AddRow(_btnEnlarge, _btnShrink, _lblFieldOfView);
            // Counterclockwise is placed before clockwise in its row.
            AddRow(_btnCounterclockwise, _btnClockwise, _lblRotation);
        }

        /// <summary>
        /// "A4" or "LETTER", as PaperSize names them.
        /// </summary>
        public string PaperSize
        {
            get => _paperSize;
            set { _paperSize = value; ShowValues(); }
        }

        public int FieldOfView
        {
            get => _fieldOfView;
            set { _fieldOfView = value; ShowValues(); }
        }

        public int Rotation
        {
            get => _rotation;
            set { _rotation = value; ShowValues(); }
        }

        private void ShowValues()
        {
            // Any value other than the A4 name, null included, shows the Letter caption.
            _lblPaperSize.Text = $"{Caption("CALIB_PAPER_SIZE")}: {Caption(_paperSize == FOCUSLE.Model.PaperSize.A4 ? "CALIB_PAPER_A4" : "CALIB_PAPER_LETTER")}";
            // Dividing by 10.0 keeps the decimal: 125 shows as 12.5.
            _lblFieldOfView.Text = $"{Caption("CALIB_PAPER_FIELDOFVIEW")}: {_fieldOfView / 10.0:0.0}";
            // Dividing by 32.0 gives fractions: 16 shows as 0.500 and 40 as 1.250.
            _lblRotation.Text = $"{Caption("CALIB_BASELINE_ROTATION")}: {_rotation / 32.0:0.000}";
        }

        public void SetTextToDisplay()
        {
            _explain.Text = Caption("CALIB_PAPER_EXPLAIN");
            _btnA4.Text = Caption("CALIB_PAPER_A4");
            _btnLetter.Text = Caption("CALIB_PAPER_LETTER");
            _btnEnlarge.Text = Caption("CALIB_PAPER_ENLARGE");
            _btnShrink.Text = Caption("CALIB_PAPER_SHRINK");
            _btnClockwise.Text = Caption("CALIB_BASELINE_CLOCKWISE");
            _btnCounterclockwise.Text = Caption("CALIB_BASELINE_COUNTERCLOCKWISE");
            // Redraws the value labels so they use the new language's captions.
            ShowValues();
            SetFonts();
        }
    }
}
