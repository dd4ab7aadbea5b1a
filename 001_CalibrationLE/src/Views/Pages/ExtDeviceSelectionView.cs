/*
 * Lists the launch monitors as strings and lets the user pick one or search again. Assigning
 * DeviceList replaces every list entry, and selection is read and written by string value. The
 * searching line is shown and painted at once because the search runs on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalibrationLE.Views.Pages
{
    /// <summary>
    /// Page listing the launch monitors found ("type serial"), with a search again button.
    /// </summary>
    public class ExtDeviceSelectionView : WizardPageView, IExtDeviceSelectionView
    {
        public event EventHandler DeviceSelectionChanged;
        public event EventHandler RefreshClicked;

        private readonly Label _explain;
        private readonly ListBox _lstDevice = new ListBox { Name = "lstDevice", Size = new Size(480, 200) };
        private readonly Button _btnRefresh = NewButton("btnRefresh");
        private readonly Label _searching;
        /// <summary>
        /// Holds the list object it was given. Later changes to that list reach the ListBox only
        /// when the setter is called again.
        /// </summary>
        private List<string> _deviceList = new List<string>();

        public ExtDeviceSelectionView()
        {
            _explain = AddLabel();
            Add(_lstDevice);
            Add(_btnRefresh);
            _searching = AddLabel();
            _searching.Visible = false;

            _lstDevice.SelectedIndexChanged += (s, e) => DeviceSelectionChanged?.Invoke(this, EventArgs.Empty);
            _btnRefresh.Click += (s, e) => RefreshClicked?.Invoke(this, EventArgs.Empty);
        }

        public List<string> DeviceList
        {
            get => _deviceList;
            set
            {
                _deviceList = value;
                _lstDevice.Items.Clear();
                // Entries appear in the order of the given list.
                _lstDevice.Items.AddRange(value.ToArray());
            }
        }

        public string SelectedDevice
        {
            // Null when nothing is selected.
            get => _lstDevice.SelectedItem as string;
            set => _lstDevice.SelectedItem = value;
        }

        public void ShowDeviceSearching()
        {
            // No OnUi here, so this must be called on the UI thread.
            _searching.Visible = true;
            Cursor = Cursors.WaitCursor;
            Refresh(); // 検索は UI スレッドで行われるので、その前に描く
        }

        public void HideDeviceSearching()
        {
            _searching.Visible = false;
            // Unlike ShowDeviceSearching, this does not repaint at once.
            Cursor = Cursors.Default;
        }

        public void SetTextToDisplay()
        {
            _explain.Text = Caption("CALIB_DEVICESELECT_EXPLAIN");
            _btnRefresh.Text = Caption("CALIB_DEVICESELECT_REFRESH");
            _searching.Text = Caption("CALIB_DEVICESELECT_SEARCHING");
            SetFonts();
        }
    }
}
