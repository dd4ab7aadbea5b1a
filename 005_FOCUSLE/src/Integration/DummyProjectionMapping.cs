/*
 * Implements IProjectionMapping without any projector: each call only records its effect in public
 * fields, so callers can read back display flags, rectangle ratios, circle position, the last
 * Display, stored calibration and camera settings, call counters, preview state and shot colour.
 * Setting exception_flag makes the display and initialization methods throw ApplicationException
 * before changing anything. Destroy, IsInitialized, calibration, camera, preview, equipment and
 * colour calls ignore that flag. Show methods set their displayed flag and Hide methods clear it;
 * coordinates are kept only where a method copies them.
 */
using System;
using System.Collections.Generic;

namespace FOCUSLE.Integration
{
    public class DummyProjectionMapping : IProjectionMapping
    {
        /// <summary>
        /// Set by Initialize, cleared by Destroy and returned by IsInitialized.
        /// </summary>
        public bool initialized = false;

        public bool rectangle_displayed = false;

        /// <summary>
        /// Start at 0.3 until ShowRectangle, ChangeSizeRectangle or ShowReadingRange overwrite both
        /// ratios.
        /// </summary>
        public float rectangle_ratio_x = 0.3f;
        public float rectangle_ratio_z = 0.3f;

        public bool circle_displayed = false;
        /// <summary>
        /// MoveCircle stores its y argument in circle_z; ShowCircle only sets circle_displayed and
        /// leaves these values untouched.
        /// </summary>
        public float circle_x = 0;
        public float circle_z = 0;

        /// <summary>
        /// Null until MoveDisplay runs; afterwards holds the last Display passed in.
        /// </summary>
        public Projection.WrapperDirect.Parameter.Display projector_display;
        /// <summary>
        /// Only its Calibration and MainCamera members are written, by CalibrateProjector and
        /// ConfigureMainCamera.
        /// </summary>
        public Projection.WrapperDirect.Setting.Configuration configuration = new Projection.WrapperDirect.Setting.Configuration();

        public bool standard_displayed = false;

        public bool shot_displayed = false;

        /// <summary>
        /// When true, the checked methods throw before any field changes, so the state from before
        /// the call stays readable.
        /// </summary>
        public bool exception_flag = false;

        /// <summary>
        /// Incremented once per CalibrateProjector and ConfigureMainCamera call respectively,
        /// whether or not exception_flag is set.
        /// </summary>
        public int calibration_count = 0;
        public int config_camera_count = 0;
        public bool _previewShowing = false;
        public string ShotColor = "default color";

        /// <summary>
        /// Changes the ratios without touching rectangle_displayed, unlike ShowRectangle.
        /// </summary>
        public void ChangeSizeRectangle(float x, float z)
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");

            rectangle_ratio_x = x;
            rectangle_ratio_z = z;
        }

        public void HideCircle()
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");

            circle_displayed = false;
        }

        public void HideRectangle()
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");

            rectangle_displayed = false;
        }

        /// <summary>
        /// Delegates to HideRectangle, so it shares both the flag check and the rectangle_displayed
        /// field.
        /// </summary>
        public void HideReadingRange()
        {
            HideRectangle();
        }

        public void HideShot()
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");

            shot_displayed = false;
        }

        public void HideStandard()
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");

            standard_displayed = false;
        }

        public void Initialize(string activationCode, string softwareName, string softwareVersion, Projection.WrapperDirect.Setting.Configuration config, bool isShowFloor)
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");
            initialized = true;
        }

        /// <summary>
        /// Clears the flag even when exception_flag is set.
        /// </summary>
        public void Destroy()
        {
            initialized = false;
        }

        public bool IsInitialized()
        {
            return initialized;
        }

        public void MoveCircle(float x, float y)
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");

            circle_x = x;
            circle_z = y;
        }

        public void MoveDisplay(Projection.WrapperDirect.Parameter.Display Display)
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");

            projector_display = Display;
        }

        public void ShowCircle(float x, float y)
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");
            circle_displayed = true;

        }

        public void ShowRectangle(float x, float y)
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");

            rectangle_displayed = true;
            rectangle_ratio_x = x;
            rectangle_ratio_z = y;
        }

        /// <summary>
        /// Only the scales are kept; x_center and z_center are dropped.
        /// </summary>
        public void ShowReadingRange(float x_center, float z_center, float x_scale, float z_scale)
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");

            rectangle_displayed = true;
            rectangle_ratio_x = x_scale;
            rectangle_ratio_z = z_scale;
        }

        public void ShowShot(ShotInfo shot, List<int> meas_shown)
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");
            shot_displayed = true;
        }

        public void ShowStandard(float x, float y, bool ball)
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");
            standard_displayed = true;
        }

        public void CalibrateProjector(Projection.WrapperDirect.Parameter.Calibration param)
        {
            calibration_count++;
            configuration.Calibration = param;
        }

        public void ConfigureMainCamera(Projection.WrapperDirect.Parameter.Camera param)
        {
            config_camera_count++;
            configuration.MainCamera = param;
        }

        public void ShowPreview()
        {
            _previewShowing = true;
        }

        public void HidePreview()
        {
            _previewShowing = false;
        }

        public void Equipment(Projection.WrapperDirect.Parameter.Equipment param)
        {
        }

        public void SetShotColor(string color)
        {
            ShotColor = color;
        }

        public void ShowStandardToCenter(bool find)
        {
            if (exception_flag)
                throw new ApplicationException("an error occurs");
            standard_displayed = true;
        }
    }
}
