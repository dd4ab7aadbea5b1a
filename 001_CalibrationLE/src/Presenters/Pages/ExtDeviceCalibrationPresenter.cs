/*
 * Runs one corner step (0 to 3) of device calibration for the chosen stance. Activate clones the
 * stored device-and-physical calibration and shows the corner picked by _subStep. It then ties the
 * arrow buttons to two integer models that move a projected circle, with one model unit equal to a
 * tenth of a projector unit. Ball-status events from the device write the detected position into
 * the corner's Actual point and set _ballExists, which gates the arrows and the help-image timer.
 * Deactivate hands the clone back to the configuration only if the corner's Actual X has left the
 * 99999 sentinel, and CanProceedAsync checks the same X. The constructor's mouse-up lambdas use
 * presenters that only Activate creates, so Activate must run before those buttons are used.
 */
using Projection.WrapperDirect.Setting;
using CalibrationLE.Views.Pages;
using System;    
using CalibrationLE.View;
using FOCUSLE.Integration;
using FOCUSLE.Model;
using FOCUSLE.Presenter;
using FOCUSLE.Util;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CalibrationLE.Presenters.Pages
{
    public class ExtDeviceCalibrationPresenter : IPagePresenter
    {
        #region プロパティ

        /// <summary>
        /// Marks a corner whose device coordinate has not been captured yet. Activate, Deactivate
        /// and CanProceedAsync all compare against this value.
        /// </summary>
        public const float EXT_POINT_DEFAULT_VALUE = 99999; // 検知座標無しのデフォルト値
        public const float PJ_POINT_DEFAULT_VALUE = 0; // プロジェクタ座標のデフォルト値

        private readonly IExtDeviceCalibrationView _view;         // UI
        private readonly Timer _imageCycleTimer;                  // 説明画像切り替えの為のタイマー
        private int _currentImageIndex;
        
        private readonly ILogger _logger;                         // ログ出力
        private readonly IProjectionMapping _projectionMapping;   // 投映
        private Configuration _srcConfiguration;                  // デバイス設定 *直接保存は行わない*
        private Projection.WrapperDirect.Parameter.Calibration _localCalibration; // この画面で保持するプロジェクタ設定 *直接保存は行わない*
        /// <summary>
        /// Chooses the corner that GetSymmetryPosition returns: 0 is LeftTop, 1 is RightTop, 2 is
        /// RightBottom and 3 is LeftBottom.
        /// </summary>
        private readonly int _subStep;                            // 校正の座標補正ステップ _subStep
        
        private readonly IExtDevice _extDevice;                   // デバイス接続
        private NumericValueModel _modelBallXPos;                 // ボールのX位置
        private NumericBehaviorPresenter _presenterBallXPos;
        private NumericValueModel _modelBallZPos;                 // ボールのZ位置
        private NumericBehaviorPresenter _presenterBallZPos;
        /// <summary>
        /// Set and cleared by ball-status events and cleared in Deactivate. The arrow handlers and
        /// OnTimerTick branch on it.
        /// </summary>
        private bool _ballExists;                                 // trueの場合ボール検知中
        /// <summary>
        /// The models hold ints, so projector values are scaled by 10 and truncated. For example,
        /// 12.37 becomes 123 and converts back to 12.3.
        /// </summary>
        private const float InternalProjectorRatio = 10.0f;       // プロジェクタの移動単位は10倍しておく
        #endregion

        public ExtDeviceCalibrationPresenter(IExtDeviceCalibrationView view, int sub_step, IExtDevice ext_device, IProjectionMapping projectionMapping, ILogger logger)
        {
            _view = view;
            // The test button only has an effect when the device also implements ITESTDEVICE.
            _view.TESTBUTTONCLICKED += new EventHandler(OnTESTBUTTON);

            // Any value outside 0 to 3 throws before any other state is set.
            if (sub_step < 0 || sub_step > 3) // 座標補正ステップ 0-3以外の場合は異常終了
            {
                 throw new InvalidOperationException(string.Format("Invalid ExtDeviceCalibration sub step {0}", sub_step));
            }
            _subStep = sub_step;

            _projectionMapping = projectionMapping;
            _logger = logger;

            _extDevice = ext_device;
            _ballExists = false;

            // Fires every 3 seconds. Activate starts it and Deactivate stops it.
            _imageCycleTimer = new Timer() { Interval = 3000 };
            _imageCycleTimer.Tick += OnTimerTick;

            // Wired once here: the lambdas use the presenters Activate creates for each visit.
            _view.MoveUpButtonMouseUp += (s, e) => { _presenterBallZPos.Stop(); };
            _view.MoveDownButtonMouseUp += (s, e) => { _presenterBallZPos.Stop(); };
            _view.MoveLeftButtonMouseUp += (s, e) => { _presenterBallXPos.Stop(); };
            _view.MoveRightButtonMouseUp += (s, e) => { _presenterBallXPos.Stop(); };
        }

        #region イベントハンドラーなど
        /// <summary>
        /// While held, starts repeated increments of the X model. Activate decides which on-screen
        /// arrow reaches this handler from Equipment.LeftOrigin. With no ball detected it only
        /// shows the not-detected error.
        /// </summary>
        private void OnLeftButtonMouseDown(object sender, EventArgs e)
        {
            if (_ballExists)
            {
                _presenterBallXPos.StartIncrementing();
                _logger.Debug("Left");
            }
            else
            {
                _view.ShowError(LanguageManager.Instance.GetString("CALIB_DEVICECALIB_NOTDETECT"));
            }
        }

        /// <summary>
        /// Counterpart of OnLeftButtonMouseDown: while held it decrements the X model, and the
        /// LeftOrigin mapping decides which arrow is bound here.
        /// </summary>
        private void OnRightButtonMouseDown(object sender, EventArgs e)
        {
            if (_ballExists)
            {
                _presenterBallXPos.StartDecrementing();
                _logger.Debug("Right");
            }
            else
            {
                _view.ShowError(LanguageManager.Instance.GetString("CALIB_DEVICECALIB_NOTDETECT"));
            }
        }

        /// <summary>
        /// While held, increments the Z model, which drives the circle's vertical position and the
        /// Ideal Y.
        /// </summary>
        private void OnUpButtonMouseDown(object sender, EventArgs e)
        {
            if (_ballExists)
            {
                _presenterBallZPos.StartIncrementing();
                _logger.Debug("Up");
            }
            else
            {
                _view.ShowError(LanguageManager.Instance.GetString("CALIB_DEVICECALIB_NOTDETECT"));
            }
        }

        /// <summary>
        /// While held, decrements the Z model, with the same not-detected guard as the other
        /// arrows.
        /// </summary>
        private void OnDownButtonMouseDown(object sender, EventArgs e)
        {
            if (_ballExists)
            {
                _presenterBallZPos.StartDecrementing();
                _logger.Debug("Down");
            }
            else
            {
                _view.ShowError(LanguageManager.Instance.GetString("CALIB_DEVICECALIB_NOTDETECT"));
            }
        }

        private int GetInternal(float projector_val)
        {
            // The cast truncates toward zero, so -3.27 becomes -32 rather than -33.
            return (int)(projector_val * InternalProjectorRatio);
        }

        private float GetProjector(int internal_val)
        {
            // Float division reverses GetInternal; for example, 123 becomes 12.3.
            return internal_val / InternalProjectorRatio;
        }

        /// <summary>
        /// With a ball present, shows the next explanation image and advances the index. Without
        /// one, shows the put-ball image for this step and resets the index so cycling restarts
        /// from 1.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            if (_ballExists)
            {
                _view.SetExplainImageIndex(_currentImageIndex + 1);
                _logger.Debug($"The timer ignites, projecting page {_currentImageIndex + 1}.");
                // The modulus is one less than the image count. With 5 images the shown index runs
                // 1, 2, 3, 4 and then back to 1.
                _currentImageIndex = (_currentImageIndex + 1) % (_view.GetImageListCount()-1); // 最後の画像は動かさない
            }
            else
            {
                _view.SetExplainPutBallImage(_subStep);
                _currentImageIndex = 0;
            }
        }

        #endregion

        #region public系メソッド
        //---------------------------------------
        // 初期化
        //---------------------------------------
        public void Activate(CalibrationInfo info, CalibrationParam cp)
        {
            _view.SetTextToDisplay(); // ひと通りの表示を行う

            _logger.Debug($"ExtDeviceCalibrationPresenter.Activate _subStep={_subStep}");

            //---------------------------------------
            // 診察設定の複製を作成
            _srcConfiguration = info.GetConfig(cp.RightStance);
            // If this stance has no device calibration yet, defaults are created for both stance
            // and upside-down and the config is re-read, so the clone below starts from a non-null
            // value.
            if (_srcConfiguration.CalibrationDeviceAndPhysical == null)
            {
                info.SetDefaultConfiguration(cp.RightStance, cp.UpsideDown);
                _srcConfiguration = info.GetConfig(cp.RightStance);
            }
            // All edits on this page go to this clone. The shared configuration changes only when
            // Deactivate assigns the clone back.
            _localCalibration = _srcConfiguration.CalibrationDeviceAndPhysical.Clone();
           
            //---------------------------------------
            // 表示を更新
            var ext = GetExtDevicePoint();
            // The device fields show the corner's Actual point, and the projector fields below
            // show its Ideal point.
            _view.ExtDeviceX = ext.X;
            _view.ExtDeviceY = ext.Y;

            var pj = GetProjectorPoint();
            _view.ProjectorX = pj.X;
            _view.ProjectorY = pj.Y;

            //---------------------------------------
            // 各種モデルの配線
            // 十字線のX座標
            _modelBallXPos = new NumericValueModel(GetInternal(pj.X), -750, 500); // 0～、-(キャリブキットの横幅)～+(キャリブキットの横幅)
            // The new model starts from the Ideal X scaled by 10 and spans -750 to 500, which is
            // -75.0 to 50.0 projector units.
            _modelBallXPos.ValueChanged -= OnMoveCircleX;
            _modelBallXPos.ValueChanged += OnMoveCircleX;
            // Replaced on every Activate, so the mouse-up lambdas from the constructor always stop
            // the current presenter.
            _presenterBallXPos = new NumericBehaviorPresenter(_modelBallXPos, _logger);

            // 十字線のZ座標
            _modelBallZPos = new NumericValueModel(GetInternal(pj.Y), -450, 450); // 0～、-(キャリブキットの縦幅)～+(キャリブキットの縦幅)
            // The Z model starts from the Ideal Y scaled by 10 and spans -450 to 450, which is
            // ±45.0 projector units.
            _modelBallZPos.ValueChanged -= OnMoveCircleZ;
            _modelBallZPos.ValueChanged += OnMoveCircleZ;
            _presenterBallZPos = new NumericBehaviorPresenter(_modelBallZPos, _logger);

            // Removing before adding leaves exactly one subscription on the same view, however
            // many times the page is activated.
            _view.MoveUpButtonMouseDown -= OnUpButtonMouseDown;
            _view.MoveUpButtonMouseDown += OnUpButtonMouseDown;

            _view.MoveDownButtonMouseDown -= OnDownButtonMouseDown;
            _view.MoveDownButtonMouseDown += OnDownButtonMouseDown;

            // Both cross bindings are removed first, because the previous visit may have used
            // either mapping.
            _view.MoveLeftButtonMouseDown -= OnLeftButtonMouseDown;
            _view.MoveLeftButtonMouseDown -= OnRightButtonMouseDown;
            _view.MoveRightButtonMouseDown -= OnRightButtonMouseDown;
            _view.MoveRightButtonMouseDown -= OnLeftButtonMouseDown;
            // Without LeftOrigin, the left arrow increments X and the right arrow decrements it.
            // With LeftOrigin the two handlers are swapped.
            if (!_srcConfiguration.Equipment.LeftOrigin)
            {
                _view.MoveLeftButtonMouseDown += OnLeftButtonMouseDown;
                _view.MoveRightButtonMouseDown += OnRightButtonMouseDown;
            }
            else
            {
                _view.MoveLeftButtonMouseDown += OnRightButtonMouseDown;
                _view.MoveRightButtonMouseDown += OnLeftButtonMouseDown;
            }           

            //---------------------------------------
            // デバイス座標を取得
            _view.ExtDeviceX = GetExtDevicePoint().X;
            _view.ExtDeviceY = GetExtDevicePoint().Y;

            // While either device coordinate is still the sentinel, the circle is drawn at 0,0.
            // Otherwise it is drawn at the model position, so a model X of 123 draws at 12.3.
            if ((_view.ExtDeviceX == EXT_POINT_DEFAULT_VALUE) || (_view.ExtDeviceY == EXT_POINT_DEFAULT_VALUE))
            {
                _projectionMapping.ShowCircle(0, 0);
            }
            else
            {
                _projectionMapping.ShowCircle(GetProjector(_modelBallXPos.Value), GetProjector(_modelBallZPos.Value));
            }

            // Added here and removed in Deactivate. That pairing keeps a single subscription
            // across visits.
            _extDevice.OnBallStatus += OnBallStatusOfCalibration;

            //---------------------------------------
            // ボールの置き方を表示
            _view.ShowExplain(_subStep, cp.RightStance);
            _view.SetTextToDisplay(); // もう少し詳しく表示を行う
            // Starts in the not-detected state until the first ball-status event arrives.
            _view.BallDetectStatus(LanguageManager.Instance.GetString("CALIB_DEVICECALIB_LABELBALLNOTDETECT"));

            // The first tick comes 3 seconds later. Until then the image set by ShowExplain stays
            // on screen.
            _imageCycleTimer.Start();
        }

        public void Deactivate()
        {
            _logger.Debug($"ExtDeviceCalibrationPresenter.Dectivate _subStep={_subStep}");
            //---------------------------------------
            // 座標取得のみした値がある場合も保存対象扱いとする
            if (_subStep == 0)
            {
                // For each step, the whole local clone, all four corners included, replaces the
                // stored calibration only when this step's corner has a device X. Otherwise the
                // stored calibration stays as it was, and any arrow moves are discarded too.
                if (_localCalibration.LeftTop.Actual.X != EXT_POINT_DEFAULT_VALUE)
                {
                    _srcConfiguration.CalibrationDeviceAndPhysical = _localCalibration;
                }
            }
            else if (_subStep == 1)
            {
                if (_localCalibration.RightTop.Actual.X != EXT_POINT_DEFAULT_VALUE)
                {
                    _srcConfiguration.CalibrationDeviceAndPhysical = _localCalibration;
                }
            }
            else if (_subStep == 2)
            {
                if (_localCalibration.RightBottom.Actual.X != EXT_POINT_DEFAULT_VALUE)
                {
                    _srcConfiguration.CalibrationDeviceAndPhysical = _localCalibration;
                }
            }
            else
            {
                if (_localCalibration.LeftBottom.Actual.X != EXT_POINT_DEFAULT_VALUE)
                {
                    _srcConfiguration.CalibrationDeviceAndPhysical = _localCalibration;
                }
            }

            // Stopping the timer, clearing the flag, hiding the circle and unsubscribing leaves no
            // handler able to touch this page after it is left.
            _imageCycleTimer.Stop();
            _ballExists = false;
            _projectionMapping.HideCircle();
            _extDevice.OnBallStatus -= OnBallStatusOfCalibration;
        }

        public async Task<bool> CanProceedAsync()
        {
            // Only X is tested, on the local clone, because that is the coordinate the ball-status
            // handler writes together with Y.
            var result = (GetExtDevicePoint().X != EXT_POINT_DEFAULT_VALUE);
            if (!result)
            {
                _view.ShowError(LanguageManager.Instance.GetString("CALIB_DEVICECALIB_POSITIONFAILED"));
            }
            // The check is synchronous; Task.FromResult only wraps it to fit the async interface.
            return await Task.FromResult(result);
        }
        #endregion

        #region ヘルパーメソッド
        /// <summary>
        /// When no ball is present, clears the flag, hides the circle and shows the not-detected
        /// label. When a ball is present, stores ball.x and ball.z as the corner's Actual X and Y
        /// and redraws the circle. The circle uses the current model position, not the ball
        /// position.
        /// </summary>
        private void OnBallStatusOfCalibration(object s, BallLocation ball)  // ボール座標を表示する
        {
            try
            {
                if (!ball.IsExist)
                {
                    _ballExists = false;
                    _projectionMapping.HideCircle();
                    string msg = LanguageManager.Instance.GetString("CALIB_DEVICECALIB_LABELBALLNOTDETECT");
                    _logger.Debug("Presenter.OnBallStatusOfCalibration,HideCircle");
                    _view.BallDetectStatus(msg);
                }
                else
                {
                    _ballExists = true;
                    // Writes through the point returned by GetExtDevicePoint, so the current
                    // corner of the local clone is updated in place.
                    GetExtDevicePoint().X = ball.x;
                    GetExtDevicePoint().Y = ball.z;
                    _view.ExtDeviceX = GetExtDevicePoint().X;
                    _view.ExtDeviceY = GetExtDevicePoint().Y;
                    _logger.Error($"OnBallStatusOfCalibration,ball=({ball.x},{ball.z})");
                    _projectionMapping.ShowCircle(GetProjector(_modelBallXPos.Value), GetProjector(_modelBallZPos.Value));
                    string msg = LanguageManager.Instance.GetString("CALIB_DEVICECALIB_LABELBALLDETECT");
                    _logger.Debug("Presenter.OnBallStatusOfCalibration,ShowCircle");
                    _view.BallDetectStatus(msg);
                }
            }
            catch (NotImplementedException ex)
            {
                _logger.Error(ex.Message);
            }
            catch (Exception err)
            {
                _logger.Error(err.Message);
            }
        }

        private void OnMoveCircleX(int newValue)
        {
            try
            {
                _view.ProjectorX = GetProjector(newValue);
                // The circle always moves to both models' current values, so an X change keeps the
                // present Z.
                _projectionMapping.MoveCircle(_modelBallXPos.Value / InternalProjectorRatio, _modelBallZPos.Value / InternalProjectorRatio);
                var pj = GetProjectorPoint();
                // Stores the new value as the corner's Ideal X. This is what Deactivate hands back
                // for the projector side.
                pj.X = GetProjector(newValue); 
            }
            catch (Exception err)
            {
                // Stopping the repeat keeps a failing move from being retried on every step while
                // the button is held.
                _presenterBallXPos.Stop();
                _logger.Error($"Move CircleX({newValue}),{err.Message}");
            }
        }

        private void OnMoveCircleZ(int newValue)
        {
            try
            {
                _view.ProjectorY = GetProjector(newValue);
                // Mirrors OnMoveCircleX: the Z model maps to the display's Y and to the corner's
                // Ideal Y.
                _projectionMapping.MoveCircle(_modelBallXPos.Value / InternalProjectorRatio, _modelBallZPos.Value / InternalProjectorRatio);
                var pj = GetProjectorPoint();
                pj.Y = GetProjector(newValue);
            }
            catch (Exception err)
            {
                _presenterBallZPos.Stop();
                _logger.Error($"Move CircleZ({newValue}),{err.Message}");
            }
        }

        // 各ポイントをそれぞれ取得確認するメソッド
        private Projection.WrapperDirect.Parameter.SymmetryPosition GetSymmetryPosition()
        {
            // Any value other than 0, 1 or 2 falls to LeftBottom. The constructor only admits 3 as
            // that other value.
            switch (_subStep)
            {
                case 0:
                    return _localCalibration.LeftTop;
                case 1:
                    return _localCalibration.RightTop;
                case 2:
                    return _localCalibration.RightBottom;
                default:
                    return _localCalibration.LeftBottom;
            }
        }
        private Projection.WrapperDirect.Point GetExtDevicePoint()
        {
            // Actual holds the device-detected coordinate of the current corner.
            return GetSymmetryPosition().Actual;
        }

        private Projection.WrapperDirect.Point GetProjectorPoint()
        {
            // Ideal holds the projector coordinate of the current corner, which the arrow buttons
            // edit.
            return GetSymmetryPosition().Ideal;
        }
        #endregion

        #region テストボタン
        /// <summary>
        /// Flips on each click, so successive test clicks alternate between a present ball and an
        /// absent one.
        /// </summary>
        private bool toggle = false;
        private void OnTESTBUTTON(object sender, EventArgs e)
        {

            ITESTDEVICE test = _extDevice as ITESTDEVICE;
            if (test != null)
            {
                toggle = !toggle;
                test.FireOnBallStatus(toggle);
            }
        }
        #endregion
    }
}
