/*
 * Main builds the shared objects in a fixed order and then runs the wizard form until it closes.
 * The logger comes first, because the settings repository, the projection mapping, the calibration
 * repository and the pages take it. The saved settings decide the display language and feed the
 * measurement settings that the launch monitor object is built with. CreateWizard pairs each page
 * view with a presenter at the same list index and hands both lists to the wizard presenter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalibrationLE.Presenter;
using CalibrationLE.Presenters.Pages;
using CalibrationLE.View;
using CalibrationLE.Views.Pages;
using FOCUSLE.Integration;
using FOCUSLE.Model;
using FOCUSLE.Util;
using Wrapper.Transfer;

namespace CalibrationLE
{
    /// <summary>
    /// Starts the calibration wizard: settings and language, the launch monitor, the projection,
    /// the calibration file, then the pages with their presenters.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();

            var logger = new TransferLogger();
            // Set up before any object that takes the logger is built.
            logger.Initialize("127.0.0.1", 55031, LoggingLevel.Debug);

            var appSettings = new AppSettings();
            // Load fills appSettings through ref. The repository object is used only for this one
            // load.
            new AppSettingsRepository(AppConfig.GetConfigurationFilePath(), logger).Load(ref appSettings);
            // Set before any view exists, so every caption lookup done later reads this language.
            LanguageManager.Instance.CurrentLanguage = appSettings.DispLanguage;
            var measurementSetting = new MeasurementSetting();
            // The launch monitor object below is built from these derived settings, so they must
            // be updated first.
            measurementSetting.Update(appSettings);

            var extDevice = new FssDevice(measurementSetting);
            var projectionMapping = new ProjectionMapping(logger, AppConfig.ProjectionManagerExePath());
            var calibRepo = new CalibrationInfoRepository(AppConfig.GetCalibrationFilePath(), logger);

            // Application.Run blocks until the wizard form closes. Main discards the wizard
            // presenter that CreateWizard hands back.
            Application.Run(CreateWizard(projectionMapping, extDevice, appSettings, calibRepo, logger, out _));
        }

        /// <summary>
        /// The thirteen pages in the order of the wizard presenter's page numbers: 0 display, 1
        /// device, 2 projector, 3-6 the corners; then the opposite stance: 7 display, 8 projector,
        /// 9-12 the corners.
        /// </summary>
        public static WizardForm CreateWizard(IProjectionMapping projectionMapping, IExtDevice extDevice, AppSettings appSettings,
            IModelRepository<CalibrationInfo> calibRepo, ILogger logger, out CalibrationWizardPresenter presenter)
        {
            // Both lists grow in step, so index i names the same page in each. Pass 0 adds 7
            // entries (display, device, projector, four corners) and pass 1 adds 6, for 13 in all.
            var pages = new List<UserControl>();
            var pagePresenters = new List<IPagePresenter>();
            for (int pass = 0; pass < 2; pass++)
            {
                var display = new DisplaySelectionView();
                pages.Add(display);
                // The flag is true only on the second pass, the opposite stance.
                pagePresenters.Add(new DisplaySelectionPresenter(display, projectionMapping, logger, second: pass == 1));
                // Only pass 0 gets a device page, so the second display page lands at index 7, not
                // 8.
                if (pass == 0)
                {
                    var device = new ExtDeviceSelectionView();
                    pages.Add(device);
                    pagePresenters.Add(new ExtDeviceSelectionPresenter(device, extDevice, logger));
                }
                var projector = new ProjectorCalibrationView();
                pages.Add(projector);
                pagePresenters.Add(new ProjectorCalibrationPresenter(projector, projectionMapping, logger));
                // subStep 0 to 3 tells each corner presenter which corner it handles. All four
                // share one device and one projection mapping.
                for (int subStep = 0; subStep < 4; subStep++)
                {
                    var corner = new ExtDeviceCalibrationView();
                    pages.Add(corner);
                    pagePresenters.Add(new ExtDeviceCalibrationPresenter(corner, subStep, extDevice, projectionMapping, logger));
                }
            }

            // The form and the wizard presenter receive the same list object, so page indexes
            // agree between them.
            var form = new WizardForm(pages);
            presenter = new CalibrationWizardPresenter(form, pages, pagePresenters, projectionMapping, extDevice,
                appSettings, calibRepo, logger, false);
            return form;
        }
    }
}
