/*
 * Hosts every page in one panel and shows one at a time by visibility, with a button row and a
 * progress line below. Button clicks and the first showing are passed on as events for a presenter
 * to handle. Calls that change controls go through OnUi, which runs them directly on the UI thread
 * and posts them without waiting from any other thread. Message boxes go through Ask instead,
 * which waits on the UI thread because the caller needs the answer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FOCUSLE.Model;
using FOCUSLE.Util;

namespace CalibrationLE.View
{
    /// <summary>
    /// Wizard frame: one page shown at a time, Back / Next / Cancel, a progress line and the
    /// message boxes. Calls from other threads (device events) are handed to the UI thread.
    /// </summary>
    public class WizardForm : Form, IWizardView
    {
        /// <summary>
        /// Each event is raised with the form as sender and empty arguments.
        /// </summary>
        public event EventHandler NextClicked;
        public event EventHandler PreviousClicked;
        public event EventHandler CancelClicked;
        public event EventHandler ViewShown;

        private readonly List<UserControl> _pages;
        private readonly Panel _pageHost = new Panel { Dock = DockStyle.Fill };
        /// <summary>
        /// With right-to-left flow, the first control added sits rightmost.
        /// </summary>
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 60, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(8) };
        private readonly Label _progress = new Label { Dock = DockStyle.Bottom, Height = 36, TextAlign = ContentAlignment.MiddleLeft, Visible = false };
        private readonly Button _btnNext = new Button { Name = "btnNext", Size = new Size(140, 40), BackColor = SystemColors.Control };
        private readonly Button _btnBack = new Button { Name = "btnBack", Size = new Size(140, 40), BackColor = SystemColors.Control };
        private readonly Button _btnCancel = new Button { Name = "btnCancel", Size = new Size(140, 40), BackColor = SystemColors.Control };

        public WizardForm(List<UserControl> pages)
        {
            _pages = pages;
            ClientSize = new Size(960, 640);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.FromArgb(40, 40, 40);
            // Every page starts hidden, so none shows until ShowPage is called.
            foreach (UserControl page in _pages)
            {
                page.Dock = DockStyle.Fill;
                page.Visible = false;
                _pageHost.Controls.Add(page);
            }
            // Because the flow is right to left, Next sits rightmost, Back to its left and Cancel
            // leftmost.
            _buttons.Controls.AddRange(new Control[] { _btnNext, _btnBack, _btnCancel });
            // Docking is laid out from the last added control, so the buttons take the bottom edge
            // first, the progress line sits above them and the page host fills what is left.
            Controls.Add(_pageHost);
            Controls.Add(_progress);
            Controls.Add(_buttons);

            _btnNext.Click += (s, e) => NextClicked?.Invoke(this, EventArgs.Empty);
            _btnBack.Click += (s, e) => PreviousClicked?.Invoke(this, EventArgs.Empty);
            _btnCancel.Click += (s, e) => CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Raised after the base call, so handlers run with the form already on screen.
            ViewShown?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// From another thread the set is only posted, so reading the property straight after a set
        /// there can still return the old value.
        /// </summary>
        public bool IsNextButtonEnabled { get => _btnNext.Enabled; set => OnUi(() => _btnNext.Enabled = value); }
        public bool IsPreviousButtonEnabled { get => _btnBack.Enabled; set => OnUi(() => _btnBack.Enabled = value); }

        /// <summary>
        /// Touches controls directly without OnUi, so it has to be called on the UI thread.
        /// </summary>
        public void SetTextToDisplay()
        {
            Text = LanguageManager.Instance.GetString("CALIB_TITLE");
            _btnNext.Text = LanguageManager.Instance.GetString("NEXT_BUTTON");
            _btnBack.Text = LanguageManager.Instance.GetString("BACK_BUTTON");
            _btnCancel.Text = LanguageManager.Instance.GetString("CANCEL_BUTTON");
            foreach (Control ctrl in new Control[] { _btnNext, _btnBack, _btnCancel, _progress })
            {
                FontSetting.SetFontStyle(ctrl, LanguageManager.Instance.CurrentLanguage);
            }
        }

        /// <summary>
        /// Any index outside 0 to Count-1, such as -1 or 13, leaves every page hidden rather than
        /// throwing.
        /// </summary>
        public void ShowPage(int index)
        {
            OnUi(() =>
            {
                for (int i = 0; i < _pages.Count; i++)
                {
                    _pages[i].Visible = (i == index);
                }
            });
        }

        public void btnNextResume() => OnUi(() => _btnNext.Enabled = true);

        public void btnNextPause() => OnUi(() => _btnNext.Enabled = false);

        /// <summary>
        /// While a progress line shows, the page and the buttons take no input.
        /// </summary>
        public void ShowProgress(string message)
        {
            // Disabling the host panel and the button panel blocks input to every page and button
            // without changing each button's own Enabled setting.
            OnUi(() =>
            {
                _progress.Text = message;
                _progress.Visible = true;
                _pageHost.Enabled = false;
                _buttons.Enabled = false;
                Cursor = Cursors.WaitCursor;
            });
        }

        public void HideProgress()
        {
            // Re-enabling the panels brings back whatever each button was set to before or while
            // the progress line showed.
            OnUi(() =>
            {
                _progress.Visible = false;
                _pageHost.Enabled = true;
                _buttons.Enabled = true;
                Cursor = Cursors.Default;
            });
        }

        public void CloseWizard() => OnUi(Close);

        public void ShowError(string message)
        {
            Ask(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public bool ShowYesNoDialog(string message) => Ask(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

        public bool AskUserYesNo(string message) => Ask(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

        /// <summary>
        /// Invoke is used rather than BeginInvoke because the result must come back, so the calling
        /// thread waits until the user closes the box. The box title is the form's Text, set by
        /// SetTextToDisplay.
        /// </summary>
        private DialogResult Ask(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (InvokeRequired)
            {
                return (DialogResult)Invoke(new Func<DialogResult>(() => Ask(message, buttons, icon)));
            }
            return MessageBox.Show(this, message, Text, buttons, icon);
        }

        private void OnUi(Action action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
