/*
 * Main creates the logger, loads the settings, applies their display language and builds the login
 * form in code. A login click authenticates the typed code; on success Start saves the code, runs
 * calibration if it is missing, starts the device and the projection mapping, and links device
 * events to the projection. The pair that Start returns goes back to Main through a captured
 * local. When the login form closes, Application.Run returns and Main stops that pair.
 */
using FOCUSLE.Integration;
using FOCUSLE.Model;
using FOCUSLE.Util;
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Wrapper.Transfer;

namespace FOCUSLE
{
    /// <summary>
    /// Start of FOCUS LE: logger, settings and language, then the login form. Only a licence check
    /// that succeeds leads on to Start; closing the login form ends the program.
    /// </summary>
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            TransferLogger logger = new TransferLogger();
            logger.Initialize("127.0.0.1", 55031, LoggingLevel.Information);

            AppSettings settings = new AppSettings();
            AppSettingsRepository settingsRepository = new AppSettingsRepository(AppConfig.GetConfigurationFilePath(), logger);
            // Load takes settings by ref, so it can replace the instance; the language, activation
            // code and stance used later are all read after this call.
            settingsRepository.Load(ref settings);
            // The language is set before the form is built, because each label and button reads
            // its text once, when it is constructed.
            LanguageManager.Instance.CurrentLanguage = settings.DispLanguage;

            // ログイン画面: アクティベーションコード、ログインボタン、メッセージ
            Form login = new Form { Text = AppCommon.AppName, ClientSize = new Size(400, 150), FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false };
            Label codeLabel = new Label { Text = LanguageManager.Instance.GetString("LOGIN_ACTIVATION_CODE"), Location = new Point(12, 12), AutoSize = true };
            TextBox code = new TextBox { Text = settings.ActivationCode, Location = new Point(12, 36), Width = 376 };
            Button logIn = new Button { Text = LanguageManager.Instance.GetString("LOGIN_BUTTON"), Location = new Point(12, 68), AutoSize = true };
            Label message = new Label { Location = new Point(12, 104), Size = new Size(376, 40) };
            login.Controls.AddRange(new Control[] { codeLabel, code, logIn, message });
            // With AcceptButton set, pressing Enter in the code box runs the same Click handler as
            // the button.
            login.AcceptButton = logIn;

            (FssDevice device, ProjectionMapping mapping) started = (null, null);
            // The handler writes started, a local it captures, and Main reads it after Run
            // returns; if no Start completed, started stays (null, null).
            logIn.Click += (sender, e) =>
            {
                try
                {
                    AuthenticateResult result = new AuthenticateResult();
                    // Authenticate fills result as well as returning its verdict; on refusal the
                    // error code is logged, the message is shown, and the button stays enabled for
                    // another try.
                    if (!new Authenticator(logger).Authenticate(code.Text, AppCommon.AppVersion, result))
                    {
                        logger.Info("Program,Login refused," + result.ErrorCode);
                        message.Text = result.ErrorMessage;
                        return;
                    }
                    // Start runs synchronously on the UI thread, and the button is disabled before
                    // it runs. After a success the button stays disabled, so Start runs only once.
                    logIn.Enabled = false;
                    started = Start(logger, code.Text, settings, settingsRepository,
                        new CalibrationInfoRepository(AppConfig.GetCalibrationFilePath(), logger), result);
                    // The form stays open after a success, and the device keeps running until the
                    // user closes it.
                    message.Text = result.ErrorMessage;
                }
                catch (Exception ex)
                {
                    // Exceptions from Authenticate and from Start land here. Start has already
                    // stopped what it created, so re-enabling the button lets a retry build a new
                    // device and mapping.
                    logger.Error("Program,Login," + ex.Message);
                    message.Text = ex.Message;
                    logIn.Enabled = true;
                }
            };

            // Run blocks here until the login form closes, and device events are handled
            // meanwhile.
            Application.Run(login);
            // A null mapping means no Start returned, so there is nothing to stop.
            if (started.mapping != null)
            {
                Stop(started.device, started.mapping);
            }
        }

        /// <summary>
        /// What runs behind a successful licence check: the code is saved, the device and the
        /// projection are set going for the calibrated stance (CalibrationLE runs first when it
        /// isn't calibrated), and ball status and shots go on to the projection. On failure what
        /// was started is stopped again and the exception is thrown on.
        /// </summary>
        internal static (FssDevice, ProjectionMapping) Start(ILogger logger, string activationCode, AppSettings settings,
            AppSettingsRepository settingsRepository, CalibrationInfoRepository calibrationRepository, AuthenticateResult result)
        {
            settings.ActivationCode = activationCode;
            // The code is saved before any device work, so it is kept even when a later step
            // fails.
            settingsRepository.Save(settings);

            MeasurementSetting measurementSetting = new MeasurementSetting();
            measurementSetting.Update(settings);
            FssDevice device = new FssDevice(measurementSetting);
            ProjectionMapping mapping = new ProjectionMapping(logger, AppConfig.ProjectionManagerExePath(), result.CanUsePocus());
            try
            {
                CalibrationInfo calibration = new CalibrationInfo();
                calibrationRepository.Load(ref calibration);
                // Calibration is checked for the stance in settings.RightStance, so switching
                // stance can require a new calibration run.
                if (!calibration.IsCalibrated(settings.RightStance))
                {
                    // CalibrationLE saves calibration.json; it is read again once CalibrationLE has ended.
                    IProcessManager calibrationLE = new ProcessManagerFactory().CreateProcessManager(
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CalibrationLE.exe"));
                    ManualResetEvent exited = new ManualResetEvent(false);
                    // OnExit is hooked before Start, so an immediate exit of CalibrationLE still
                    // sets the event and WaitOne cannot hang on it.
                    calibrationLE.OnExit += (sender, e) => exited.Set();
                    calibrationLE.Start();
                    // This wait has no timeout and blocks the UI thread until CalibrationLE ends.
                    exited.WaitOne();
                    calibrationLE.Dispose();
                    calibrationRepository.Load(ref calibration);
                }

                device.Initialize(new CertificationWrapper.Parameter.Information
                {
                    ActivationCode = activationCode,
                    SoftwareName = AppCommon.AppName,
                    SoftwareVersion = AppCommon.AppVersion,
                });
                // The device is chosen by the calibration's device name and serial number joined
                // with a space.
                device.Connect(calibration.ExtDeviceName + " " + calibration.ExtDeviceSN);

                mapping.Initialize(activationCode, AppCommon.AppName, AppCommon.AppVersion,
                    calibration.GetConfig(settings.RightStance), calibration.IsFloorProjection);
                mapping.SetShotColor(settings.ShotColor);

                // A present ball moves the standard marker to its x and z, and an absent ball
                // hides it.
                device.OnBallStatus += (sender, e) =>
                {
                    if (e.IsExist)
                        mapping.ShowStandard(e.x, e.z, true);
                    else
                        mapping.HideStandard();
                };
                device.OnShot += (sender, e) =>
                {
                    // ProjectorManager shows a shot only while it is the one it keeps: the shown one goes first.
                    mapping.HideShot();
                    // settings is captured, so VisibleItems is read again at each shot.
                    mapping.ShowShot(e, settings.VisibleItems);
                };
                return (device, mapping);
            }
            catch (Exception)
            {
                // The catch covers only the steps after both constructors; if a constructor
                // throws, nothing is stopped. Stop runs on objects that may not have reached
                // Initialize or Connect, and throw; rethrows the original exception to the click
                // handler.
                Stop(device, mapping);
                throw;
            }
        }

        /// <summary>
        /// Called from Main after a full Start and from Start's catch. It hides the shot before
        /// destroying the mapping, and disposes the device last.
        /// </summary>
        internal static void Stop(FssDevice device, ProjectionMapping mapping)
        {
            mapping.HideShot();
            mapping.Destroy();
            device.Dispose();
        }
    }
}
