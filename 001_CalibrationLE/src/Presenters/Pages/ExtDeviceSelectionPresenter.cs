/*
 * Lists devices from IExtDevice as "name serial" strings and preselects the one cached in
 * CalibrationInfo. When the user proceeds, it connects to the selection and waits up to 5 seconds
 * for an OnConnect event. On Deactivate it splits the selection at its first space back into the
 * cached name and serial. Activate must run before Refresh, because SelectProperDevice reads the
 * info that Activate caches.
 */
using CalibrationLE.View;
using CalibrationLE.Views.Pages;
using FOCUSLE.Integration;
using FOCUSLE.Model;
using FOCUSLE.Util;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalibrationLE.Presenters.Pages
{
    public class ExtDeviceSelectionPresenter : IPagePresenter
    {
        /// <summary>
        /// Cached by Activate, read by SelectProperDevice and written by Deactivate.
        /// </summary>
        private CalibrationInfo _calibrationInfo;            // デバイスの名称保持
        private readonly IExtDeviceSelectionView _view;      // UI         
        private readonly ILogger _logger;                    // ログ出力
        private readonly IExtDevice _extDevice;              // デバイス接続
    
        public ExtDeviceSelectionPresenter(
            IExtDeviceSelectionView view, 
            IExtDevice ext_device, 
            ILogger logger)
        {
            _view = view;
            _logger = logger;
            _extDevice = ext_device;

            // Subscribed once for the life of the presenter.
            _view.RefreshClicked += OnRefreshClicked;
            _view.DeviceSelectionChanged += OnDeviceSelectionChanged;
        }

        //---------------------------------------
        // イベントハンドラー
        //---------------------------------------
        protected virtual void OnRefreshClicked(object sender, EventArgs ea) // Refreshボタンをクリック
        {
            _view.ShowDeviceSearching();
            // Replaces the list with a fresh enumeration. Unlike Activate, there is no check for a
            // null or empty result here.
            _view.DeviceList = _extDevice.GetDevices().ToList();
            SelectProperDevice(); // 再検索時にキャッシュが有効な場合はそれを選択状態に戻す
            _view.HideDeviceSearching();
        }

        // キャッシュが有効か調べるメソッド
        private void SelectProperDevice()
        {
            // If both name and serial are cached, "N S" is selected when present in the list, and
            // otherwise the first entry. With nothing cached the first entry is chosen. An empty
            // list leaves the selection untouched.
            if (_calibrationInfo.ExtDeviceName != null && _calibrationInfo.ExtDeviceSN != null)
            {
                var deviceStr = _calibrationInfo.ExtDeviceName + " " + _calibrationInfo.ExtDeviceSN;
                if (_view.DeviceList.Contains(deviceStr))
                {
                    _view.SelectedDevice = deviceStr;
                    return;
                }

                if (_view.DeviceList.Count > 0)
                {
                    _view.SelectedDevice = _view.DeviceList[0];
                    return;
                }
            }
            else if (_view.DeviceList.Count > 0)
            {
                _view.SelectedDevice = _view.DeviceList[0];
            }
        }

        /// <summary>
        /// Selection changes need no handling; the selection is read when proceeding and again on
        /// Deactivate.
        /// </summary>
        protected virtual void OnDeviceSelectionChanged(object sender, EventArgs ea) // デバイス一覧の選択変更
        {
        }

        public void Activate(CalibrationInfo info, CalibrationParam cp)
        {
            _view.SetTextToDisplay(); // ひと通りの表示を行う

            _logger.Debug("ExtDeviceSelectionPresenter.Activate");
            // Keeping the reference means Deactivate's writes land in the shared info object.
            _calibrationInfo = info; // このままキャッシュする
            
            var list = _extDevice.GetDevices();
            // A null or empty result returns early, so the view keeps whatever list it already
            // had.
            if (list != null && list.Length > 0)
            {
                _view.DeviceList = list.ToList();
            }
            else
            {
                return;
            }

            SelectProperDevice();
        }

        public async Task<bool> CanProceedAsync()
        {
            string nextText = LanguageManager.Instance.GetString("NEXT_BUTTON");

            //---------------------------------------
            // 何も選択していない場合は戻らない
            if (string.IsNullOrEmpty(_view.SelectedDevice))
            {
                _view.ShowError(string.Format(LanguageManager.Instance.GetString("CALIB_DEVICESELECT_NOTSELECT"), nextText));
                return await Task.FromResult(false);
            }

            //---------------------------------------
            // 選択されたデバイスとの接続開始
            // 最大5秒間待機し、OnConnectイベントが来ればtrue、来なければfalse
            var connectTcs = new TaskCompletionSource<bool>();
            // TrySetResult ignores later events once the task has completed, so repeated connect
            // events are harmless.
            EventHandler onConnectHandler = (s, e) =>
            {
                var dev = s as FssDevice;
                if (dev != null)
                {
                    _logger.Debug($"onConnectHandler connected={dev.IsConnected()}");
                }
                connectTcs.TrySetResult(true);
            };
            // Subscribed before Connect, so an event raised during the call is still caught. The
            // finally block removes it on every path.
            _extDevice.OnConnect += onConnectHandler;

            try
            {
                // The whole selected string is passed as the serial number and compared with the
                // connected device's serial.
                string serialNumber = _view.SelectedDevice;
                // 既に同じデバイスに接続済みならスキップ
                if (serialNumber == _extDevice.GetConnectedDeviceSerialNumber())
                {
                    _logger.Info("Already connected to " + serialNumber);
                    // If that device is already connected, the method returns true without waiting
                    // for an event.
                    return true;
                }

                _logger.Info("Try to connect to " + serialNumber);
                _extDevice.Connect(serialNumber);

                // 5秒のタイムアウト用タスク
                var timeoutTask = Task.Delay(5000).ContinueWith(_ => false);

                // Whichever task finishes first wins. Because of ConfigureAwait(false), the rest
                // of the method may continue on a thread-pool thread.
                var completedTask = await Task.WhenAny(connectTcs.Task, timeoutTask).ConfigureAwait(false);
              
                if (completedTask.IsFaulted)
                {
                    _logger.Error($"Connect task faulted: {completedTask.Exception}");
                    return false;
                }

                // Awaiting the finished task unwraps its value: true if the event fired, false if
                // the timeout won.
                var result = await completedTask; // true=OnConnectEventが呼び出された, false=タイムアウト
                _logger.Debug($"Connect result={result} (True=Event, False=Timeout)");

                if (!result)
                {
                    _view.ShowError(string.Format(LanguageManager.Instance.GetString("CALIB_DEVICESELECT_FAILED_TIMEOUT"), nextText));
                }

                return result;
            }
            catch (Exception e)
            {
                // Any exception from the connect attempt becomes a generic failure message and a
                // false result.
                _view.ShowError(string.Format(LanguageManager.Instance.GetString("CALIB_DEVICESELECT_FAILED_OTHER"), nextText));
                _logger.Error("Failed to connect to " + _view.SelectedDevice + " - " + e.Message);
                return false;                
            }
            finally
            {
                _extDevice.OnConnect -= onConnectHandler;
            }
        }

        public void Deactivate()
        {
            _logger.Debug("ExtDeviceSelectionPresenter.Deactivate");
            if (_view.SelectedDevice != null)
            {
                // Splits at the first space only, so "N S T" gives the name "N" and the serial "S
                // T".
                int spaceIdx = _view.SelectedDevice.IndexOf(" ");
                _calibrationInfo.ExtDeviceName = _view.SelectedDevice.Substring(0, spaceIdx);
                _calibrationInfo.ExtDeviceSN = _view.SelectedDevice.Substring(spaceIdx + 1);
            }
        }
    }
}
