/*
 * Drives a calibration wizard by turning the view's button and lifecycle events into moves between
 * numbered pages, each backed by the IPagePresenter at the same index. On first show it loads or
 * defaults the CalibrationInfo, then initializes the external device and the projection mapping on
 * a worker thread before it opens page 0. Every page gets the same CalibrationInfo and
 * CalibrationParam objects on Activate, so a page's Deactivate can leave choices there for later
 * pages and for the final save. Closing the form is held back until the device and the mapping are
 * released.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using CalibrationLE.Presenters.Pages;
using CalibrationLE.View;
using CertificationWrapper.Parameter;
using FOCUSLE.Integration;
using FOCUSLE.Model;
using FOCUSLE.Util;

namespace CalibrationLE.Presenter
{
    public class CalibrationWizardPresenter
    {
        private readonly IWizardView _view;
        private readonly List<UserControl> _pages;
        /// <summary>
        /// -1 means no page has been shown yet; ShowPage and OnCancel check this before calling
        /// Deactivate.
        /// </summary>
        private int _currentPageIndex = -1;

        private readonly ILogger _logger;

        private readonly IProjectionMapping _projectionMapping;
        private readonly AppSettings _appSettings;

        private readonly IModelRepository<CalibrationInfo> _calibRepo;
        private CalibrationInfo _calibrationInfo;
        private readonly IExtDevice _extDevice;
        /// <summary>
        /// Indexed by page number in step with the index passed to _view.ShowPage, so the order
        /// must match the view's pages.
        /// </summary>
        private readonly List<IPagePresenter> _pagePresenters;
        /// <summary>
        /// _isSafeToClose lets a close through only after TerminateAsync has finished; _isClosing
        /// records that the shutdown has started.
        /// </summary>
        private bool _isSafeToClose;
        private bool _isClosing;
        private CalibrationParam _calibrationParam;
        private readonly bool _dev;

        public CalibrationWizardPresenter(IWizardView view, List<UserControl> pages, List<IPagePresenter> pagePresenters,
            IProjectionMapping projectionMapping, IExtDevice extDevice, 
            AppSettings appSettings,
            IModelRepository<CalibrationInfo> calibRepo,
            ILogger logger, bool dev)
        {
            _appSettings = appSettings;
            // This one object is handed to every page, and OnNext flips RightStance when the user
            // continues with the opposite stance.
            _calibrationParam = new CalibrationParam
            {
                RightStance = _appSettings.RightStance,
                UpsideDown = false,
            };
            _view = view;
            _pages = pages;
            _pagePresenters = pagePresenters;
            _logger = logger;
            _projectionMapping = projectionMapping;
            _extDevice = extDevice;
            _calibRepo = calibRepo;
            _calibrationInfo = new CalibrationInfo();
            _dev = dev;

            // View events
            _view.NextClicked += OnNext;
            _view.PreviousClicked += OnPrevious;
            _view.CancelClicked += OnCancel;
            _view.ViewShown += OnViewShown;
            _view.FormClosing += OnViewClosing;
        }

        /// <summary>
        /// Returns false after showing an error if loading or initialization throws, and
        /// OnViewShown then closes the wizard. The progress indicator is hidden in every case.
        /// </summary>
        public async Task<bool> InitializeAsync()
        {
            _view.ShowProgress(LanguageManager.Instance.GetString("PROCESS_INITIALIZATION") + "...");

            try
            {
                // When Load reports failure, defaults are written for both stances: i = 0 gives
                // the right stance and i = 1 the left, neither upside down.
                if (!_calibRepo.Load(ref _calibrationInfo))
                {
                    for (int i = 0; i < 2; i++)
                    {
                        bool RightStance = (i == 0);
                        _calibrationInfo.SetDefaultConfiguration(RightStance, upsidedown: false);
                    }
                }
                // The projection mapping gets the configuration for the stance currently held in
                // _calibrationParam.
                await Task.Run(() => {
                    _logger.Debug("CalibrationWizardPresenter.InitializeAsync, _extDevice.Initialize()");
                    var info = new Information
                    {
                        ActivationCode = _appSettings.ActivationCode,
                        SoftwareName = AppCommon.AppName,
                        SoftwareVersion = AppCommon.AppVersion,
                    };
                    if (_dev)
                    {
                        info.RestApiURL = "https://auth.example/dev/software_authentication";
                    }
                    _extDevice.Initialize(info);
                    _logger.Debug("CalibrationWizardPresenter.InitializeAsync, _projectionMapping.Initialize()");
                    _projectionMapping.Initialize(_appSettings.ActivationCode, AppCommon.AppName, AppCommon.AppVersion,
                        _calibrationInfo.GetConfig(_calibrationParam.RightStance), _calibrationInfo.IsFloorProjection);
                });
                _logger.Debug("CalibrationWizardPresenter.InitializeAsync, ShowPage()");
                ShowPage(0);

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("CalibrationWizardPresenter.InitializeAsync, Exception: " + ex.Message);
                _view.ShowError(LanguageManager.Instance.GetString("CALIB_INIT_ERROR"));
                return false;
            }
            finally
            {
                _logger.Debug("CalibrationLE.Presenter.InitializeAsync() end");
                _view.HideProgress();
            }
        }

        /// <summary>
        /// The disconnect handler is attached here rather than in the constructor, and every exit
        /// path detaches it.
        /// </summary>
        private async void OnViewShown(object sender, EventArgs e)
        {
            _extDevice.OnDisconnect += OnDeviceDisconnect;

            _view.SetTextToDisplay();

            if (await InitializeAsync() == false)
            {
                _view.CloseWizard();
            }
        }

        /// <summary>
        /// The first close request is cancelled while resources are released. After TerminateAsync,
        /// _isSafeToClose is set and CloseWizard is called again, so the next closing event is let
        /// through.
        /// </summary>
        private async void OnViewClosing(object sender, FormClosingEventArgs e)
        {
            if (!_isSafeToClose)
            {
                e.Cancel = true;
                // A close request while shutting down is cancelled too, so the shutdown runs once.
                if (_isClosing)
                {
                    return;
                }
                _isClosing = true;
                await TerminateAsync();

                _isSafeToClose = true;
                _view.CloseWizard();
            }
        }

        /// <summary>
        /// The page being left is deactivated before the new one is activated, so it can write its
        /// view state into the shared objects that the next page reads.
        /// </summary>
        private void ShowPage(int index)
        {
            if (_currentPageIndex >= 0)
            {
                _pagePresenters[_currentPageIndex].Deactivate();
            }

            // Force to the phase for floor
            if ((index == 1) && (!_calibrationInfo.IsFloorProjection))
            {
                // Page 1 applies only to floor projection. Otherwise the move goes to page 2 and
                // the current stance is set up with A2 paper; for example, Next on page 0 without
                // floor projection lands on page 2.
                index = 2;
                _calibrationInfo.SetCalibration(_calibrationParam.RightStance, _calibrationParam.UpsideDown, PaperSize.Enum.A2);
            }

            if (index == 2)
            {
                _calibrationInfo.GetConfig(_calibrationParam.RightStance); // Supporting deleted or broken configuration
            }

            _currentPageIndex = index;

            UpdateNavigationButtons();
            _view.ShowPage(index);
            _view.btnNextResume();
            _pagePresenters[_currentPageIndex].Activate(_calibrationInfo, _calibrationParam);

            _logger.Info($"CalibrationLE.Presenter.CalibrationWizardPresenter,Show {_currentPageIndex}. ");
        }

        private void UpdateNavigationButtons()
        {
            // Previous is off on page 0 and on page 7, which is reached after switching to the
            // opposite stance. Next stays on, and pages refuse a move through CanProceedAsync.
            _view.IsPreviousButtonEnabled = (_currentPageIndex != 0) && (_currentPageIndex != 7);
            _view.IsNextButtonEnabled = true;
        }

        /// <summary>
        /// If the release throws, the progress indicator is still hidden and the exception passes
        /// on to OnViewClosing.
        /// </summary>
        private async Task TerminateAsync()
        {
            _view.ShowProgress(LanguageManager.Instance.GetString("PROCESS_CLOSING") + "...");
            try
            {
                _logger.Debug("OnViewClosing,OnViewClosing1");
                await Task.Run(() => {
                    _projectionMapping.Destroy();
                    _extDevice.Dispose();
                });
            }
            finally
            {
                _logger.Debug("CalibrationLE.Presenter.TerminateAsync() end");
                _view.HideProgress();
            }
        }
        private async void OnNext(object sender, EventArgs ea)
        {
            _logger.Debug("OnNext Button Clicked");
            // Next is paused while CanProceedAsync runs. It is resumed here if the page refuses,
            // or by ShowPage when the wizard moves on.
            _view.btnNextPause();
            if (!await _pagePresenters[_currentPageIndex].CanProceedAsync())
            {
                _view.btnNextResume();
                return;
            }

            bool Quit = false;
            // When the device supports two stances and floor projection is on, the result is saved
            // first, and a Yes flips the stance and moves on to page 7. Any other case ends the
            // wizard.
            if (_currentPageIndex == 6) // Created Workspace, but not saved yet.
            {
                // Select whether to perform a task on the other hand.
                if (_extDevice.SupportTwoStance(_calibrationInfo.ExtDeviceName)
                    && _calibrationInfo.IsFloorProjection)
                {
                    if (!_calibRepo.Save(_calibrationInfo))
                    {
                        _logger.Error("CalibrationLE.Presenter.CalibrationWizardPresenter.OnNext,Failed to save the calibration file");
                        _view.ShowError(LanguageManager.Instance.GetString("CALIB_CALIBFILE_SAVEFAILED"));
                        // The wizard closes here as on Quit below, without the opposite-stance
                        // question.
                        _extDevice.OnDisconnect -= OnDeviceDisconnect;
                        _pagePresenters[_currentPageIndex].Deactivate();
                        _view.CloseWizard();
                        return;
                    }
                    else
                    {
                        _logger.Info("CalibrationLE.Presenter.CalibrationWizardPresenter.OnNext,Saved the calibration file");
                    }

                    if (_view.AskUserYesNo(LanguageManager.Instance.GetString("CALIB_CONTINUE_OPPOSITE")))
                    {
                        _calibrationParam.RightStance = !_calibrationParam.RightStance;
                    }
                    else
                    {
                        Quit = true;
                    }
                }
                else
                {
                    Quit = true;
                }
            }
            else if ((_currentPageIndex == 2) && (!_calibrationInfo.IsFloorProjection))
            {
                // Without floor projection, page 2 is the last page of the flow.
                Quit = true;
            }
            else if (_currentPageIndex == 12) // [Test] page
            {
                Quit = true;
            }

            // The page is deactivated before saving so that its final state is in _calibrationInfo
            // when it is written. A failed save is reported, but the wizard still closes.
            if (Quit)
            {
                _extDevice.OnDisconnect -= OnDeviceDisconnect;
                _pagePresenters[_currentPageIndex].Deactivate();

                if (!_calibRepo.Save(_calibrationInfo))
                {
                    _logger.Error("CalibrationLE.Presenter.CalibrationWizardPresenter.OnNext,Failed to save the calibration file");
                    _view.ShowError(LanguageManager.Instance.GetString("CALIB_CALIBFILE_SAVEFAILED"));
                }
                else
                {
                    _logger.Info("CalibrationLE.Presenter.CalibrationWizardPresenter.OnNext,Saved the calibration file");
                }
                _view.CloseWizard();
            }
            else
            {
                ShowPage(_currentPageIndex + 1);
            }
        }
        private void OnPrevious(object sender, EventArgs ea)
        {
            _logger.Debug("OnPrevious Button Clicked");
            // This mirrors the skip in ShowPage: without floor projection page 1 was never shown,
            // so Previous returns to page 0.
            if ((!_calibrationInfo.IsFloorProjection) && (_currentPageIndex == 2))
            {
                ShowPage(0);
            }
            else if (_currentPageIndex > 0)
            {
                ShowPage(_currentPageIndex - 1);
            }
        }
        /// <summary>
        /// After the user confirms, the wizard closes without saving _calibrationInfo.
        /// </summary>
        private void OnCancel(object sender, EventArgs ea)
        {
            if (_view.ShowYesNoDialog(LanguageManager.Instance.GetString("CALIB_CANCEL_COMFIRMATION")))
            {
                _extDevice.OnDisconnect -= OnDeviceDisconnect;
                if (_currentPageIndex >= 0)
                {
                    _pagePresenters[_currentPageIndex].Deactivate();
                }
                _view.CloseWizard();
            }
        }

        private void OnDeviceDisconnect(object sender, EventArgs args)
        {
            // Back to the start if from 3(first page now Default 2) onwards continuing, then exit if it continues 
            _logger.Info($"Calib : On page {_currentPageIndex}, the connection to the device was lost.");
            // On pages 3 to 6 a disconnect returns the user to page 2. On page 7 or later the
            // wizard closes without saving, and pages 0 to 2 ignore the disconnect.
            if ((_currentPageIndex >= 3) && (_currentPageIndex <= 6)) // Supporting deleted or broken configuration
            {
                _view.ShowError(LanguageManager.Instance.GetString("CALIB_DEVICE_DISCONNECT_SPECIFIEDSTANCE"));
                ShowPage(2);
            }
            else if (_currentPageIndex >= 7)
            {
                _extDevice.OnDisconnect -= OnDeviceDisconnect;
                _view.ShowError(LanguageManager.Instance.GetString("CALIB_DEVICE_DISCONNECT_OPPOSITESTANCE"));
                _pagePresenters[_currentPageIndex].Deactivate();
                _view.CloseWizard();
            }
        }

        public int GetShowPage()
        {
            return _currentPageIndex;
        }
        // Exposes the internal state of CalibrationInfo for verification by the test code
        public CalibrationInfo GetCalibrationInfoForTest()
        {
            return _calibrationInfo;
        }
        // Exposes the internal state of CalibrationParam for verification by the test code
        public CalibrationParam GetCalibrationParamForTest()
        {
            return _calibrationParam;
        }
    }
}
