/*
 * Contract for a wizard page that lists devices by name, reports selection changes and refresh
 * requests, and shows or hides a searching indicator.
 */
using System;
using System.Collections.Generic;

namespace CalibrationLE.Views.Pages
{
    public interface IExtDeviceSelectionView : IWizardPageView
    {
        event EventHandler DeviceSelectionChanged;
        event EventHandler RefreshClicked;
        List<string> DeviceList { get; set; }
        string SelectedDevice { get; set; }
        void ShowDeviceSearching();
        void HideDeviceSearching();
        void SetTextToDisplay();
    }
}
