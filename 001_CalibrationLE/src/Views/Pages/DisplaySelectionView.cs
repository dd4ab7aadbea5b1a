/*
 * Lets the user choose the display, upside down, stance and projection type. The presenter writes
 * the values through property setters that go through Set, which sets a flag so the CheckedChanged
 * handlers stay quiet. Only the user's clicks raise UpsideDownChanged and StanceChanged. The
 * floor/stance choice raises no event and can only be read through IsFloorProjection. The two
 * radio rows can be locked as a pair while the upside-down box and the change button stay usable.
 */
using System;
using System.Windows.Forms;

namespace CalibrationLE.Views.Pages
{
    /// <summary>
    /// Page for choosing the display, orientation, stance and floor or stance projection. Values set
    /// by the presenter raise no change events; only the user's changes do.
    /// </summary>
    public class DisplaySelectionView : WizardPageView, IDisplaySelectionView
    {
        public event EventHandler ChangeClicked;
        public event EventHandler UpsideDownChanged;
        public event EventHandler StanceChanged;

        private readonly Label _explain;
        private readonly Button _btnChange = NewButton("btnChange");
        private readonly CheckBox _chkUpsideDown = new CheckBox { Name = "chkUpsideDown", AutoSize = true };
        /// <summary>
        /// Right and Floor both start checked. Each radio pair sits in its own row panel, so the
        /// two pairs act as separate groups.
        /// </summary>
        private readonly RadioButton _rdoRight = new RadioButton { Name = "rdoRight", AutoSize = true, Checked = true };
        private readonly RadioButton _rdoLeft = new RadioButton { Name = "rdoLeft", AutoSize = true };
        private readonly RadioButton _rdoFloor = new RadioButton { Name = "rdoFloor", AutoSize = true, Checked = true };
        private readonly RadioButton _rdoStance = new RadioButton { Name = "rdoStance", AutoSize = true };
        private readonly FlowLayoutPanel _stanceRow;
        private readonly FlowLayoutPanel _floorRow;
        private bool _setting; // 値の設定中はイベントを上げない

        public DisplaySelectionView()
        {
            // Controls are added top-down in this order: explanation, change button, upside-down
            // box, stance row, projection row.
            _explain = AddLabel();
            Add(_btnChange);
            Add(_chkUpsideDown);
            _stanceRow = AddRow(_rdoRight, _rdoLeft);
            _floorRow = AddRow(_rdoFloor, _rdoStance);

            _btnChange.Click += (s, e) => ChangeClicked?.Invoke(this, EventArgs.Empty);
            _chkUpsideDown.CheckedChanged += (s, e) => { if (!_setting) UpsideDownChanged?.Invoke(this, EventArgs.Empty); };
            // Only Right is hooked. A user click on Left unchecks Right, which raises
            // CheckedChanged on Right, so the stance event fires for a change in either direction.
            _rdoRight.CheckedChanged += (s, e) => { if (!_setting) StanceChanged?.Invoke(this, EventArgs.Empty); };
        }

        public string MyDisplayName => Screen.FromControl(this).DeviceName;

        public bool IsFloorProjection
        {
            get => _rdoFloor.Checked;
            // Both buttons are written because setting Floor to false would not check Stance by
            // itself. Inside Set, neither change raises an event.
            set => Set(() => { _rdoFloor.Checked = value; _rdoStance.Checked = !value; });
        }

        public bool UpsideDown
        {
            get => _chkUpsideDown.Checked;
            set => Set(() => _chkUpsideDown.Checked = value);
        }

        public bool RightStance
        {
            get => _rdoRight.Checked;
            // Same pairing as IsFloorProjection: Left is written explicitly so false really
            // selects Left.
            set => Set(() => { _rdoRight.Checked = value; _rdoLeft.Checked = !value; });
        }

        /// <summary>
        /// The try/finally clears the flag even when the action throws, so later user changes still
        /// raise events.
        /// </summary>
        private void Set(Action action)
        {
            _setting = true;
            try
            {
                action();
            }
            finally
            {
                _setting = false;
            }
        }

        /// <summary>
        /// The opposite stance keeps the stance and projection chosen on the first pass.
        /// </summary>
        public void EnableSelectChange()
        {
            _stanceRow.Enabled = true;
            _floorRow.Enabled = true;
        }

        /// <summary>
        /// Locks only the two radio rows. The change button and the upside-down box stay enabled.
        /// </summary>
        public void DisableSelectChange()
        {
            _stanceRow.Enabled = false;
            _floorRow.Enabled = false;
        }

        public void SetTextToDisplay()
        {
            _btnChange.Text = Caption("CALIB_DISPLAY_CHANGE");
            _chkUpsideDown.Text = Caption("CALIB_DISPLAY_UPSIDEDOWN");
            _rdoRight.Text = Caption("CALIB_DISPLAY_RIGHTSTANCE");
            _rdoLeft.Text = Caption("CALIB_DISPLAY_LEFTSTANCE");
            _rdoFloor.Text = Caption("CALIB_DISPLAY_FLOOR");
            _rdoStance.Text = Caption("CALIB_DISPLAY_STANCE");
            SetFonts();
        }

        public void SetButtonExplanation()
        {
            _explain.Text = Caption("CALIB_DISPLAY_EXPLAIN");
        }
    }
}
