/*
 * Shows one corner step: a status line, the ball position the launch monitor reports, the
 * projected circle position, and four press-and-hold arrows. Each arrow raises a down event when
 * pressed and an up event when released. Every coordinate setter redraws both position lines
 * through ShowValues, which reads the values on the calling thread and hands the label update to
 * the UI thread. This lets positions set from the device's thread be shown. The explanation text
 * is chosen by corner number and stance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalibrationLE.Presenters.Pages;

namespace CalibrationLE.Views.Pages
{
    /// <summary>
    /// Page for one corner: where the launch monitor sees the ball, where the projected circle is,
    /// and the arrows (held) that move the circle onto the ball. The explanation pictures are blank
    /// placeholders. Ball positions arrive on the device's thread.
    /// </summary>
    public class ExtDeviceCalibrationView : WizardPageView, IExtDeviceCalibrationView
    {
        public event EventHandler MoveLeftButtonMouseDown;
        public event EventHandler MoveLeftButtonMouseUp;
        public event EventHandler MoveRightButtonMouseDown;
        public event EventHandler MoveRightButtonMouseUp;
        public event EventHandler MoveUpButtonMouseDown;
        public event EventHandler MoveUpButtonMouseUp;
        public event EventHandler MoveDownButtonMouseDown;
        public event EventHandler MoveDownButtonMouseUp;
        /// <summary>
        /// Raised only by the test button, which is hidden when the page is built.
        /// </summary>
        public event EventHandler TESTBUTTONCLICKED;

        private readonly Label _explain;
        private readonly PictureBox _picExplain = new PictureBox { Size = new Size(160, 120), BorderStyle = BorderStyle.FixedSingle };
        private readonly ImageList _imageList = new ImageList { ImageSize = new Size(160, 120) };
        private readonly Label _lblBallStatus;
        private readonly Label _lblExtDevice;
        private readonly Label _lblProjector;
        private readonly Button _btnLeft;
        private readonly Button _btnRight;
        private readonly Button _btnUp;
        private readonly Button _btnDown;
        private readonly Button _btnTest = NewButton("btnTest"); // 試験用の装置 (ITESTDEVICE) でだけ働く
        /// <summary>
        /// All four start at 0 until a presenter sets them.
        /// </summary>
        private float _extDeviceX, _extDeviceY, _projectorX, _projectorY;

        public ExtDeviceCalibrationView()
        {
            // Two blank bitmaps, so image indexes 0 and 1 exist and GetImageListCount returns 2.
            for (int i = 0; i < 2; i++)
            {
                _imageList.Images.Add(new Bitmap(160, 120));
            }
            _btnLeft = NewHoldButton("btnLeft", () => MoveLeftButtonMouseDown?.Invoke(this, EventArgs.Empty), () => MoveLeftButtonMouseUp?.Invoke(this, EventArgs.Empty));
            _btnRight = NewHoldButton("btnRight", () => MoveRightButtonMouseDown?.Invoke(this, EventArgs.Empty), () => MoveRightButtonMouseUp?.Invoke(this, EventArgs.Empty));
            _btnUp = NewHoldButton("btnUp", () => MoveUpButtonMouseDown?.Invoke(this, EventArgs.Empty), () => MoveUpButtonMouseUp?.Invoke(this, EventArgs.Empty));
            _btnDown = NewHoldButton("btnDown", () => MoveDownButtonMouseDown?.Invoke(this, EventArgs.Empty), () => MoveDownButtonMouseUp?.Invoke(this, EventArgs.Empty));
            _btnTest.Click += (s, e) => TESTBUTTONCLICKED?.Invoke(this, EventArgs.Empty);
            _btnTest.Visible = false;

            _explain = AddLabel();
            Add(_picExplain);
            _lblBallStatus = AddLabel();
            _lblExtDevice = AddLabel();
            _lblProjector = AddLabel();
            // The buttons sit in one row in this order: left, up, down, right, then the hidden
            // test button.
            AddRow(_btnLeft, _btnUp, _btnDown, _btnRight, _btnTest);
        }

        /// <summary>
        /// Each setter redraws both lines. Setting X and then Y redraws twice, and in between the
        /// line pairs the new X with the old Y.
        /// </summary>
        public float ExtDeviceX { get => _extDeviceX; set { _extDeviceX = value; ShowValues(); } }
        public float ExtDeviceY { get => _extDeviceY; set { _extDeviceY = value; ShowValues(); } }
        public float ProjectorX { get => _projectorX; set { _projectorX = value; ShowValues(); } }
        public float ProjectorY { get => _projectorY; set { _projectorY = value; ShowValues(); } }

        private void ShowValues()
        {
            // The values are copied into locals before OnUi, so a posted update shows the values
            // from this call, not whatever the fields hold when it runs.
            float x = _extDeviceX, y = _extDeviceY, px = _projectorX, py = _projectorY;
            // 検知座標無し (99999) は値を出さない
            string device = (x == ExtDeviceCalibrationPresenter.EXT_POINT_DEFAULT_VALUE) ? "-" : $"X {x:0.000}  Y {y:0.000}";
            // Only X is compared with the no-detection value; Y is shown alongside whenever X
            // differs from it.
            OnUi(() =>
            {
                // Device positions print with three decimals (1.23456 becomes 1.235) and projector
                // positions with one (12.34 becomes 12.3).
                _lblExtDevice.Text = $"{Caption("CALIB_DEVICECALIB_DEVICEPOS")}: {device}";
                _lblProjector.Text = $"{Caption("CALIB_DEVICECALIB_PROJECTORPOS")}: X {px:0.0}  Y {py:0.0}";
            });
        }

        public void ShowExplain(int page, bool rightStance)
        {
            // The key is built from the corner number, so page 2 reads
            // CALIB_DEVICECALIB_EXPLAIN_2. This sets the label directly, so it must be called on
            // the UI thread.
            _explain.Text = Caption(rightStance ? "CALIB_DISPLAY_RIGHTSTANCE" : "CALIB_DISPLAY_LEFTSTANCE") + ": "
                + Caption("CALIB_DEVICECALIB_EXPLAIN_" + page);
        }

        public int GetImageListCount() => _imageList.Images.Count;

        /// <summary>
        /// Only 0 and 1 are valid, since the list holds two images.
        /// </summary>
        public void SetExplainImageIndex(int index) => _picExplain.Image = _imageList.Images[index];

        public void SetExplainPutBallImage(int page) => _picExplain.Image = _imageList.Images[0];

        /// <summary>
        /// Goes through OnUi, so it can be called from the device's thread.
        /// </summary>
        public void BallDetectStatus(string msg) => OnUi(() => _lblBallStatus.Text = msg);

        public void SetTextToDisplay()
        {
            _btnLeft.Text = Caption("CALIB_DEVICECALIB_LEFT");
            _btnRight.Text = Caption("CALIB_DEVICECALIB_RIGHT");
            _btnUp.Text = Caption("CALIB_DEVICECALIB_UP");
            _btnDown.Text = Caption("CALIB_DEVICECALIB_DOWN");
            _btnTest.Text = Caption("CALIB_DEVICECALIB_TEST");
            // Redraws the position lines so they pick up the new language's captions.
            ShowValues();
            SetFonts();
        }
    }
}
