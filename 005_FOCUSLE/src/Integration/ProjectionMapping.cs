/*
 * Drives a projector through two wrapper objects. The direct wrapper handles setup, calibration,
 * the circle and rectangle arrangement, the standard marker and the preview. The indirection
 * wrapper draws shot results. Initialize must run first: it initializes the direct wrapper, and
 * the indirection wrapper too when use_pocus is set. It then pushes each configuration section and
 * chooses floor or non-floor projection. ShowStandard remembers the given location, converted to
 * physical coordinates in floor mode. ShowShot sends that location as the ball and redraws the
 * standard, while _showingShot keeps HideStandard from erasing it until HideShot.
 */
using FOCUSLE.Util;
using System;
using System.Collections.Generic;
using System.Configuration;
using Projection.WrapperDirect.Parameter;
using Projection.WrapperIndirection.Result;

namespace FOCUSLE.Integration
{
    public class ProjectionMapping : IProjectionMapping
    {
        private readonly Util.ILogger _logger;
        /// <summary>
        /// Passed as ProjectorManager into both wrappers' Initialize parameters.
        /// </summary>
        private readonly string _ProjectorManager;

        private readonly Projection.WrapperDirect.Interface _pwdInterface = new Projection.WrapperDirect.Interface();
        private readonly Projection.WrapperIndirection.Interface _pwiInterface = new Projection.WrapperIndirection.Interface();

        /// <summary>
        /// Ball position sent with each shot; ShowStandard fills it from converted coordinates in
        /// floor mode, and Initialize resets it to a new Vector in non-floor mode. In floor mode it
        /// stays null until the first ShowStandard.
        /// </summary>
        private Projection.WrapperIndirection.Vector _lastBallLocation;
        /// <summary>
        /// Last device coordinate given to ShowStandard, or (0, 0) after ShowStandardToCenter;
        /// ShowShot redraws the standard from it.
        /// </summary>
        private Projection.WrapperIndirection.Vector _preHitBallLocation;
        /// <summary>
        /// True from a successful indirection Shot call until HideShot; while true, HideStandard
        /// does nothing.
        /// </summary>
        private bool _showingShot = false;
        private readonly bool _dev;

        /// <summary>
        /// Written into the Driver or Iron coordinates of an Arrangement for the group a call does
        /// not position: the rectangle and reading-range calls fill Driver with it, and MoveCircle
        /// fills Iron.
        /// </summary>
        private const float OUT_OF_SCOPE = 1000;
        /// <summary>
        /// Written into axes a call leaves unset: IronScale.Y in the rectangle calls, and Driver.Y
        /// plus all of IronScale in MoveCircle.
        /// </summary>
        private const float NO_CHANGE = -1;

        /// <summary>
        /// When false, Initialize skips the indirection wrapper's Initialize2.
        /// </summary>
        private readonly bool _UsePocus;

        /// <summary>
        /// Set by Initialize from isShowFloor; only when true does ShowStandard convert coordinates
        /// and set Center and Show.
        /// </summary>
        private bool _projectionMappingToFloor = true;

        private string _shotColor = "#FFD700"; // Gold

        /// <summary>
        /// use_pocus and dev are read only by Initialize; neither wrapper is called here.
        /// </summary>
        public ProjectionMapping(Util.ILogger logger, string projector_manager, bool use_pocus = true, bool dev = false)
        {
            _logger = logger;
            _ProjectorManager = projector_manager;
            _UsePocus = use_pocus;
            _dev = dev;
        }

        /// <summary>
        /// Sends the same Arrangement as ShowRectangle (Iron at the origin, IronScale x and z,
        /// Driver filled with OUT_OF_SCOPE).
        /// </summary>
        public void ChangeSizeRectangle(float x, float z)
        {
            var param = new Projection.WrapperDirect.Parameter.Arrangement();

            param.Driver.X = OUT_OF_SCOPE;
            param.Driver.Y = OUT_OF_SCOPE;
            param.Driver.Z = OUT_OF_SCOPE;

            param.Iron.X = 0;
            param.Iron.Y = 0;
            param.Iron.Z = 0;

            param.IronScale.X = x;
            param.IronScale.Y = NO_CHANGE;
            param.IronScale.Z = z;

            param.Show = true;

            _pwdInterface.Arrangement(param);
        }

        public void Destroy()
        {
            const string method = "ProjectionMapping.DestroyAsync";

            // Names the step in progress for the error log; still empty if the failure came from
            // the IsInitialized check.
            string postfix = "";
            try
            {
                // Returns without calling the wrapper when the direct wrapper reports it is not
                // initialized.
                if (!_pwdInterface.IsInitialized())
                    return;

                var param = new Projection.WrapperDirect.Parameter.Destroy
                {
                };

                postfix = "PWD.Destroy";
                _pwdInterface.Destroy(param);
            }
            catch (Exception ex)
            {
                // Logs method, step and message, then passes the exception on to the caller.
                _logger.Error(method + "," + postfix + ",fail:" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Sends an Arrangement whose only set field is Show = false; HideRectangle sends an
        /// identical request, so the wrapper cannot tell the two calls apart.
        /// </summary>
        public void HideCircle()
        {
            var param = new Projection.WrapperDirect.Parameter.Arrangement
            {
                Show = false,
            };

            _pwdInterface.Arrangement(param);
        }

        public void HideRectangle()
        {
            var param = new Projection.WrapperDirect.Parameter.Arrangement
            {
                Show = false,
            };

            _pwdInterface.Arrangement(param);
        }

        public void HideReadingRange()
        {
            HideRectangle();
        }

        /// <summary>
        /// Clears the indirection shot drawing and lifts the guard in HideStandard.
        /// </summary>
        public void HideShot()
        {
            _pwiInterface.ClearShot();
            _showingShot = false;
        }

        public void HideStandard()
        {
            // ショット表示中は、標的表示を消してはいけない。ショット表示で標的も描画されるため。/ショット表示中は、このメソッドを無視する。
            if (_showingShot) return;

            var param = new Projection.WrapperDirect.Result.Standard
            {
                Show = false
            };

            _pwdInterface.Standard(param);
        }

        public void Initialize(string activationCode, string softwareName, string softwareVersion, Projection.WrapperDirect.Setting.Configuration config, bool isShowFloor)
        {
            const string method = "ProjectionMapping.Initialize";

            // Names the current stage for the error log; it keeps the last init label while the
            // configuration calls run, so a failure there is logged under that label.
            string postfix = "Direct.Init";
            try
            {
                // Initialize
                var param_direct = new Projection.WrapperDirect.Parameter.Initialize
                {
                    ActivationCode = activationCode,
                    SoftwareName = softwareName,
                    SoftwareVersion = softwareVersion,
                    Timeout = 10000,      // /接続タイムアウト[ms] (ミリ秒)
                    ProjectorManager = _ProjectorManager,
                };

                // _dev only swaps the authentication endpoint; every other parameter is the same.
                if (_dev)
                {
                    param_direct.RestApiURL = "https://auth.example/dev/software_authentication";
                }

                _pwdInterface.Initialize(param_direct);
                _logger.Info(method + "," + postfix + ",success");

                // The indirection wrapper reads its settings from configure.json in the working
                // directory, not from config.
                if (_UsePocus)
                {
                    postfix = "Indirection.Init2";

                    // Initialize
                    var param_indirect = new Projection.WrapperIndirection.Parameter.Initialize
                    {
                        ActivationCode = activationCode,
                        SoftwareName = softwareName,
                        SoftwareVersion = softwareVersion,
                        ProjectorManager = _ProjectorManager,

                        ConfigurationFile = ".\\configure.json",
                    };

                    if (_dev)
                    {
                        param_indirect.RestApiURL = "https://auth.example/dev/software_authentication";
                    }

                    _pwiInterface.Initialize2(param_indirect);
                    _logger.Info(method + "," + postfix + ",success");
                }

                // Configure
                _pwdInterface.Display(config.Display);
                _pwdInterface.Equipment(config.Equipment);
                _pwdInterface.Calibration(config.Calibration);
                // Dereferences config.Calibration.LeftTop.Ideal; an exception here skips the
                // remaining camera and physical-calibration calls and is logged, then rethrown.
                _logger.Debug($"Calibration LeftTop Ideal({config.Calibration.LeftTop.Ideal.X}, {config.Calibration.LeftTop.Ideal.Y})");
                _pwdInterface.MainCamera(config.MainCamera);
                _pwdInterface.TrajectoryCamera(config.TrajectoryCamera);
                _pwdInterface.MeasurementCamera(config.MeasurementCamera);

                // 床投影か打席投影か
                _projectionMappingToFloor = isShowFloor;
                // Floor mode takes the physical calibration from config; otherwise a default
                // Calibration is sent and _lastBallLocation is reset, so ShowShot in this mode
                // always has a Ball value.
                if (isShowFloor == true)
                {
                    // 床投影
                    _pwdInterface.CalibrationDeviceAndPhysical(config.CalibrationDeviceAndPhysical);
                }
                else
                {
                    // 打席投影
                    _pwdInterface.CalibrationDeviceAndPhysical(new Projection.WrapperDirect.Parameter.Calibration());
                    _lastBallLocation = new Projection.WrapperIndirection.Vector();
                }

                // Initialization ends with the arrangement hidden.
                HideCircle();
            }
            catch (Exception ex)
            {
                _logger.Error(method + "," + postfix + ",fail:" + ex.Message);
                throw ex;
            }
        }

        public bool IsInitialized()
        {
            return _pwdInterface.IsInitialized();
        }

        /// <summary>
        /// The circle is placed through the Driver group, with y as the depth axis. Example:
        /// MoveCircle(0.2, -0.1) sends Driver (0.2, -1, -0.1), Iron (1000, 1000, 1000) and
        /// IronScale (-1, -1, -1).
        /// </summary>
        public void MoveCircle(float x, float y)
        {
            _logger.Debug($"MoveCircle({x}, {y})");
            var param = new Projection.WrapperDirect.Parameter.Arrangement();

            param.Driver.X = x;
            param.Driver.Y = NO_CHANGE;
            param.Driver.Z = y;

            param.Iron.X = OUT_OF_SCOPE;
            param.Iron.Y = OUT_OF_SCOPE;
            param.Iron.Z = OUT_OF_SCOPE;

            param.IronScale.X = NO_CHANGE;
            param.IronScale.Y = NO_CHANGE;
            param.IronScale.Z = NO_CHANGE;

            param.Show = true;

            _pwdInterface.Arrangement(param);
        }

        public void MoveDisplay(Projection.WrapperDirect.Parameter.Display param)
        {
            _pwdInterface.Display(param);
        }

        /// <summary>
        /// Overload outside the interface that shows the circle at (0, 0).
        /// </summary>
        public void ShowCircle()
        {
            ShowCircle(0, 0);
        }

        /// <summary>
        /// MoveCircle already sets Show = true, so showing and moving send the same request.
        /// </summary>
        public void ShowCircle(float x, float y)
        {
            MoveCircle(x, y);
        }

        /// <param name="x">スケール X</param>
        /// <param name="z">スケール Z</param>
        public void ShowRectangle(float x, float z)
        {
            var param = new Projection.WrapperDirect.Parameter.Arrangement();

            param.Driver.X = OUT_OF_SCOPE;
            param.Driver.Y = OUT_OF_SCOPE;
            param.Driver.Z = OUT_OF_SCOPE;

            param.Iron.X = 0;
            param.Iron.Y = 0;
            param.Iron.Z = 0;

            param.IronScale.X = x;
            param.IronScale.Y = NO_CHANGE;
            param.IronScale.Z = z;

            param.Show = true;

            _pwdInterface.Arrangement(param);
        }

        /// <summary>
        /// Like ShowRectangle, but the Iron centre is placed at (x_center, 0, z_center). Example:
        /// (0.1, 0.2, 0.5, 0.4) sends Iron (0.1, 0, 0.2) and IronScale (0.5, -1, 0.4).
        /// </summary>
        public void ShowReadingRange(float x_center, float z_center, float x_scale, float z_scale)
        {
            var param = new Projection.WrapperDirect.Parameter.Arrangement();

            param.Driver.X = OUT_OF_SCOPE;
            param.Driver.Y = OUT_OF_SCOPE;
            param.Driver.Z = OUT_OF_SCOPE;

            param.Iron.X = x_center;
            param.Iron.Y = 0;
            param.Iron.Z = z_center;

            param.IronScale.X = x_scale;
            param.IronScale.Y = NO_CHANGE;
            param.IronScale.Z = z_scale;

            param.Show = true;

            _pwdInterface.Arrangement(param);
        }


        /// <summary>
        /// Copies a category only when the key exists and GetValue has a value, so missing or empty
        /// measurements stay absent from dest rather than becoming zero.
        /// </summary>
        private void SetValue(Dictionary<Projection.WrapperIndirection.Measurement.EnumCategory, Model.Quantity> src, Dictionary<Projection.WrapperIndirection.Measurement.EnumCategory, float> dest, Projection.WrapperIndirection.Measurement.EnumCategory enumCategory)
        {
            if (src.ContainsKey(enumCategory) == false)
            {
                return;
            }

            if (src[enumCategory].GetValue().HasValue)
            {
                dest[enumCategory] = src[enumCategory].GetValue().Value;
            }
        }

        /// <summary>
        /// meas_shown needs at least three entries, and si.shot.Measurements must contain those
        /// three categories plus Carry and Offline. Otherwise the indexers throw before the try
        /// block and the exception reaches the caller. Only the wrapper call and the standard
        /// redraw are inside the try, so their failures are logged and not rethrown.
        /// </summary>
        public void ShowShot(ShotInfo si, List<int> meas_shown)
        {
            _logger.Info("ProjectionMapping,Show shot data");
            // ClubIndexName and ClubShotNo are fixed; colour, stance, measurements, ball,
            // trajectory and labels come from state or arguments.
            Projection.WrapperIndirection.Result.Shot param = new Projection.WrapperIndirection.Result.Shot
            {
                ClubIndexName = "ClubIndexName",
                ClubShotNo = 1,
                ClubColor = _shotColor,
                ShowClubPath = true,
                ShowFace = true,
                ShowLogo = false,
                RightStance = si.shot.RightStance
            };

            // Walks every value of the category enum so each available measurement is copied.
            foreach (Projection.WrapperIndirection.Measurement.EnumCategory enumCategory in Enum.GetValues(typeof(Projection.WrapperIndirection.Measurement.EnumCategory)))
            {
                SetValue(si.shot.Measurements, param.Measurements, enumCategory);
            }

            // Null in floor mode before any ShowStandard, in which case Ball keeps the wrapper's
            // default.
            if (_lastBallLocation != null)
            {
                param.Ball = _lastBallLocation;
            }

            param.Trajectory = si.shot.Trajectory;
                
            // The Left, Center and Right labels use meas_shown[0], [1] and [2] in that order; each
            // entry is cast to a category and drives both the localized name and the value lookup.
            param.Labels[Projection.WrapperIndirection.Result.Label.EnumCategory.Left] = new Label
            {
                Name = Util.LanguageManager.Instance.GetString(Model.EnumMeasurementString.GetString((Projection.WrapperIndirection.Measurement.EnumCategory)meas_shown[0])),
                Value = si.shot.Measurements[(Projection.WrapperIndirection.Measurement.EnumCategory)meas_shown[0]].ToString(),
            };

            param.Labels[Projection.WrapperIndirection.Result.Label.EnumCategory.Center] = new Label
            {
                Name = Util.LanguageManager.Instance.GetString(Model.EnumMeasurementString.GetString((Projection.WrapperIndirection.Measurement.EnumCategory)meas_shown[1])),
                Value = si.shot.Measurements[(Projection.WrapperIndirection.Measurement.EnumCategory)meas_shown[1]].ToString(),
            };

            param.Labels[Projection.WrapperIndirection.Result.Label.EnumCategory.Right] = new Label
            {
                Name = Util.LanguageManager.Instance.GetString(Model.EnumMeasurementString.GetString((Projection.WrapperIndirection.Measurement.EnumCategory)meas_shown[2])),
                Value = si.shot.Measurements[(Projection.WrapperIndirection.Measurement.EnumCategory)meas_shown[2]].ToString(),
            };

            // The trajectory labels always show Carry and Offline, whatever meas_shown holds.
            param.Labels[Projection.WrapperIndirection.Result.Label.EnumCategory.TrajectoryLeft] = new Label
            {
                	Name = Util.LanguageManager.Instance.GetString("CARRY"),
                	Value = si.shot.Measurements[Projection.WrapperIndirection.Measurement.EnumCategory.Carry].ToString(),
                };

            param.Labels[Projection.WrapperIndirection.Result.Label.EnumCategory.TrajectoryRight] = new Label
            {
                	Name = Util.LanguageManager.Instance.GetString("OFFLINE"),
                	Value = si.shot.Measurements[Projection.WrapperIndirection.Measurement.EnumCategory.Offline].ToString(),
                };

            try
            {
                _pwiInterface.Shot(param);

                // Set only after Shot returns, so a failed Shot leaves HideStandard working.
                _showingShot = true;

                // Redraws the standard at the pre-hit location. ShowStandard stores the same
                // values again and, in floor mode, reconverts them and updates _lastBallLocation.
                // With no stored location the standard is centred instead.
                if (_preHitBallLocation != null)
                {
                    ShowStandard(_preHitBallLocation.X, _preHitBallLocation.Y, false);
                    _logger.Debug(string.Format("BallX : {0}, BallY:{1}", _preHitBallLocation.X, _preHitBallLocation.Y));
                        
                }
                else
                {
                    ShowStandardToCenter(false);
                    _logger.Info("BallX : 0 , BallY: 0 ,NULL");
                }
            }
            catch (Exception ex)
            {
                this._logger.Error("ProjectionMapping,Shot," + ex.Message);
            }
        }

        /// <summary>
        /// Stores (x, y) as the pre-hit location first, so ShowShot can redraw here; in non-floor
        /// mode no Center or Show is set and only Find reaches the wrapper.
        /// </summary>
        public void ShowStandard(float x, float y, bool ball)
        {
            this._logger.Info("Show standard in projection mapping");

            _preHitBallLocation = new Projection.WrapperIndirection.Vector
            {
                X = x,
                Y = y
            };


            var param = new Projection.WrapperDirect.Result.Standard
            {
                Find = ball,
            };


            // プロジェクション マッピングの位置を求める
            if (_projectionMappingToFloor)
            {
                var point = new Projection.WrapperDirect.Point
                {
                    X = x,
                    Y = y
                };

                // The physical result becomes both the standard's centre and the ball location
                // sent by the next ShowShot.
                var location = _pwdInterface.TransferDeviceToPhysical(point);
                param.Center = location;
                param.Show = true; //ball detect

                // Created on demand because floor mode leaves it null after Initialize.
                if (this._lastBallLocation == null)
                {
                    this._lastBallLocation = new Projection.WrapperIndirection.Vector();
                }

                this._lastBallLocation.X = location.X;
                this._lastBallLocation.Y = location.Y;
                this._lastBallLocation.Z = location.Z;
            }

            _pwdInterface.Standard(param);
        }

        /// <summary>
        /// Logs the top-left ideal point and forwards it; Initialize sends the same Calibration
        /// section from its config.
        /// </summary>
        public void CalibrateProjector(Projection.WrapperDirect.Parameter.Calibration param)
        {
            _logger.Debug($"Calibration LeftTop Ideal({param.LeftTop.Ideal.X}, {param.LeftTop.Ideal.Y})");
       
            _pwdInterface.Calibration(param);
        }

        public void ConfigureMainCamera(Projection.WrapperDirect.Parameter.Camera param)
        {
            _pwdInterface.MainCamera(param);
        }

        /// <summary>
        /// ShowPreview and HidePreview differ only in the Show flag.
        /// </summary>
        public void ShowPreview()
        {
            var param = new Projection.WrapperDirect.Parameter.Preview();
            param.Show = true;
            _pwdInterface.Preview(param);
        }

        public void HidePreview()
        {
            var param = new Projection.WrapperDirect.Parameter.Preview();
            param.Show = false;
            _pwdInterface.Preview(param);
        }

        public void Equipment(Projection.WrapperDirect.Parameter.Equipment param)
        {
            _pwdInterface.Equipment(param);
        }

        public void SetShotColor(string color)
        {
            _shotColor = color;
        }

        /// <summary>
        /// Resets the pre-hit location to (0, 0) and centres the standard at the origin without
        /// converting coordinates or touching _lastBallLocation; Show is not set here.
        /// </summary>
        public void ShowStandardToCenter(bool find)
        {
            this._preHitBallLocation = new Projection.WrapperIndirection.Vector
            {
                X = 0f,
                Y = 0f
            };

            var param = new Projection.WrapperDirect.Result.Standard
            {
                Find = find,
                Center = new Projection.WrapperDirect.Vector(0, 0, 0)
            };

            _pwdInterface.Standard(param);
        }
    }
}
