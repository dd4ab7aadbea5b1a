using System;
using System.Drawing;
using System.Windows.Forms;
using FOCUSLE.Model;
using FOCUSLE.Util;

namespace CalibrationLE.Views.Pages
{
    /// <summary>
    /// Common part of the page views: the controls stacked top-down, error boxes, fonts and calls
    /// from other threads (device events) handed to the UI thread.
    /// </summary>
    public class WizardPageView : UserControl, IWizardPageView
    {
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel
        {
            Dock = DockStyle.Fill,
            FlowDirection = FlowDirection.TopDown,
            WrapContents = false,
            AutoScroll = true,
            Padding = new Padding(20),
        };

        public WizardPageView()
        {
            BackColor = Color.FromArgb(40, 40, 40);
            Controls.Add(_panel);
        }

        protected Label AddLabel()
        {
            var label = new Label { AutoSize = true, MaximumSize = new Size(880, 0), Margin = new Padding(3, 6, 3, 6) };
            _panel.Controls.Add(label);
            return label;
        }

        protected T Add<T>(T control) where T : Control
        {
            _panel.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// A row of controls side by side.
        /// </summary>
        protected FlowLayoutPanel AddRow(params Control[] controls)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(controls);
            _panel.Controls.Add(row);
            return row;
        }

        protected static Button NewButton(string name) => new Button { Name = name, AutoSize = true, MinimumSize = new Size(120, 40), BackColor = SystemColors.Control };

        /// <summary>
        /// A button that raises down while pressed and up when released, for press-and-hold steps.
        /// </summary>
        protected static Button NewHoldButton(string name, Action down, Action up)
        {
            var button = NewButton(name);
            button.MouseDown += (s, e) => down();
            button.MouseUp += (s, e) => up();
            return button;
        }

        protected static string Caption(string key) => LanguageManager.Instance.GetString(key);

        /// <summary>
        /// Fonts of the current language for every control of the page.
        /// </summary>
        protected void SetFonts() => SetFonts(_panel);

        private static void SetFonts(Control parent)
        {
            foreach (Control ctrl in parent.Controls)
            {
                if (ctrl is FlowLayoutPanel)
                {
                    SetFonts(ctrl);
                }
                else
                {
                    FontSetting.SetFontStyle(ctrl, LanguageManager.Instance.CurrentLanguage);
                }
            }
        }

        /// <summary>
        /// Runs the action on the UI thread; without waiting when called from another thread.
        /// </summary>
        protected void OnUi(Action action)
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

        public void ShowError(string message)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => ShowError(message)));
                return;
            }
            MessageBox.Show(FindForm(), message, Caption("CALIB_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
