/*
 * Tunes the main camera's field of view and rotation for the chosen stance through two integer
 * models driven by repeat buttons. The A4 and Letter choices rebuild the calibration and redraw a
 * white frame sized from its Ideal corners. Each model change writes straight into the stored
 * MainCamera and pushes it to the projection mapping. Deactivate rebuilds the calibration for the
 * shown paper size, applies the view's rotation and field of view, and sends both before hiding
 * the frame and the cross. Every handler uses the info, parameters and presenters that Activate
 * sets, so Activate must run first.
 */
using CalibrationLE.View;
using CalibrationLE.Views.Pages;
using FOCUSLE.Integration;
using FOCUSLE.Model;
using FOCUSLE.Presenter;
using FOCUSLE.Util;
using System;
using System.Threading.Tasks;
using Projection.WrapperDirect.Setting;
using Projection.WrapperDirect.Parameter;

namespace CalibrationLE.Presenters.Pages
{
    public class ProjectorCalibrationPresenter : IPagePresenter
    {
        private readonly IProjectorCalibrationView _view;      // UI
        private readonly ILogger _logger;                      // ログ出力
        private readonly IProjectionMapping _projectionMapping;// 投映
        private CalibrationInfo _calibrationInfo;
        private CalibrationParam _calibrationParam;

        private NumericValueModel _modelFieldOfView;
        private NumericBehaviorPresenter _presenterFieldOfView;

        private NumericValueModel _modelPaperRotation;
        private NumericBehaviorPresenter _presenterPaperRotation;

        /// <summary>
        /// These divisors turn an Ideal-space length into a frame ratio: widths are divided by 0.8
        /// and heights by 0.75.
        /// </summary>
        private const float PJ_DEFAULT_X = 0.8f;
        private const float PJ_DEFAULT_Z = 0.75f;
        /// <summary>
        /// Rotation.Y is stored in the model times 32. The model range of ±256 therefore means
        /// ±8.0.
        /// </summary>
        private const float ROTATION_RATIO = 32.0f;      // もっと回転できる
        /// <summary>
        /// The field of view is stored times 10. The model range of 45 to 350 means 4.5 to 35.0.
        /// </summary>
        private const float FIELDOFVIEW_RATIO = 10.0f;   // カメラのFOVは10倍しておく

        public ProjectorCalibrationPresenter(
            IProjectorCalibrationView view,
            IProjectionMapping projectionMapping,
            ILogger logger)
        {
            _view = view;
            _projectionMapping = projectionMapping;
            _logger = logger;

            _view.A4Clicked += OnA4Clicked;
            _view.LetterClicked += OnLetterClicked;

            // Wired once here: the lambdas use the presenters Activate creates for each visit.
            _view.EnlargeButtonMouseDown += (s, e) => { _presenterFieldOfView.StartDecrementing(); };
            _view.EnlargeButtonMouseUp += (s, e) => { _presenterFieldOfView.Stop(); };
            // Shrink raises the field of view and Enlarge lowers it. Counterclockwise raises the
            // rotation and clockwise lowers it.
            _view.ShrinkButtonMouseDown += (s, e) => { _presenterFieldOfView.StartIncrementing(); };
            _view.ShrinkButtonMouseUp += (s, e) => { _presenterFieldOfView.Stop(); };
            _view.ClockwiseButtonMouseDown += (s, e) => { _presenterPaperRotation.StartDecrementing(); };
            _view.ClockwiseButtonMouseUp += (s, e) => { _presenterPaperRotation.Stop(); };
            _view.CounterclockwiseButtonMouseDown += (s, e) => { _presenterPaperRotation.StartIncrementing(); };
            _view.CounterclockwiseButtonMouseUp += (s, e) => { _presenterPaperRotation.Stop(); };
        }

        // 投映の枠を描くための長さ調整
        private float GetRectangleRatioX(float length)  // X値をプロジェクタ幅で割って描かせる
        {
            // Abs makes the subtraction order irrelevant; for example, a length of -0.4 gives 0.5.
            return Math.Abs(length) / PJ_DEFAULT_X;
        }

        private float GetRectangleRatioZ(float length)  // Y値をプロジェクタ高さで割って描かせる
        {
            // For example, a height of 0.3 gives 0.3 / 0.75 = 0.4.
            return Math.Abs(length) / PJ_DEFAULT_Z;
        }

        //---------------------------------------
        // 初期化
        //---------------------------------------
        public void Activate(CalibrationInfo info, CalibrationParam cp)
        {
            _view.SetTextToDisplay(); // ひと通りの表示を行う

            _logger.Debug($"ProjectorCalibrationPresenter.Activate RightHand={cp.RightStance}" +
                                                       $" UpsideDown={cp.UpsideDown}");

            _calibrationInfo = info;
            var measureInfo = info.GetConfig(cp.RightStance);
            _calibrationParam = cp;

            // 未設定なら作成
            if (measureInfo.Calibration == null)
            {
                // With no calibration yet, defaults are created, A4 is shown and the config is
                // re-read before use.
                info.SetDefaultConfiguration(_calibrationParam.RightStance, _calibrationParam.UpsideDown);
                _view.PaperSize = "A4";
                measureInfo = info.GetConfig(cp.RightStance);
            }
            else
            {
                // 用紙サイズを健診時の情報に合わせて表示
                _view.PaperSize = PaperSize.GetStringFromIdealLeftTopXm(measureInfo.Calibration.LeftTop.Ideal.X);
            }

            // The calibration is applied to the projection before any camera values are read.
            _projectionMapping.CalibrateProjector(measureInfo.Calibration);

            if (measureInfo.MainCamera == null)
            {
                info.SetDefaultConfiguration(_calibrationParam.RightStance, _calibrationParam.UpsideDown);
            }

            //---------------------------------------
            // 画角モデルの配線
            _modelFieldOfView = new NumericValueModel((int)(measureInfo.MainCamera.FieldOfView * FIELDOFVIEW_RATIO), 45, 350);
            // The model starts from FieldOfView times 10, truncated, so 12.34 becomes 123.
            _presenterFieldOfView = new NumericBehaviorPresenter(_modelFieldOfView, _logger);
            // Each Activate builds a new model, so this subscription belongs to that visit's model
            // only.
            _modelFieldOfView.ValueChanged += OnModelFieldOfViewChanged;
            _view.FieldOfView = _modelFieldOfView.Value;

            //---------------------------------------
            // 回転角モデルの配線
            int rotation = (int)(measureInfo.MainCamera.Rotation.Y * ROTATION_RATIO);
            // For example, a Rotation.Y of 1.5 gives 48, and -2.0 gives -64.
            _modelPaperRotation = new NumericValueModel(rotation, -256, 256);
            _presenterPaperRotation = new NumericBehaviorPresenter(_modelPaperRotation, _logger);
            _modelPaperRotation.ValueChanged += OnModelRotationChanged;
            _view.Rotation = _modelPaperRotation.Value;

            // The preview is hidden, then a frame is drawn whose width is (RightTop.X − LeftTop.X)
            // / 0.8 and height (RightTop.Y − RightBottom.Y) / 0.75, with a cross in the center.
            _projectionMapping.HidePreview();

            //---------------------------------------
            // 白枠表示
            _projectionMapping.ShowRectangle(GetRectangleRatioX(measureInfo.Calibration.RightTop.Ideal.X - measureInfo.Calibration.LeftTop.Ideal.X), 
                                    GetRectangleRatioZ(measureInfo.Calibration.RightTop.Ideal.Y - measureInfo.Calibration.RightBottom.Ideal.Y));

            //---------------------------------------
            // 十字を表示
            _projectionMapping.ShowStandardToCenter(true); // 中央に表示
        }

        //---------------------------------------
        // 後始末
        //---------------------------------------
        public void Deactivate()
        {
            _logger.Debug("ProjectorCalibrationPresenter.Deactivate");

            // 用紙サイズを再設定
            PaperSize.Enum paperType = PaperSize.GetEnum(_view.PaperSize);
            var measureInfo = _calibrationInfo.GetConfig(_calibrationParam.RightStance);
            // Rebuilds the calibration for the paper size the view currently shows.
            _calibrationInfo.SetCalibration(_calibrationParam.RightStance, _calibrationParam.UpsideDown, paperType);             

            // デバイスに送信
            var config = _calibrationInfo.GetConfig(_calibrationParam.RightStance);
            // Taken from a config re-read after SetCalibration, so the camera and calibration sent
            // below belong to the same state.
            var cam = config.MainCamera;
            // The view's integer values are scaled back; a rotation of 48 becomes 1.5 and a field
            // of view of 123 becomes 12.3.
            cam.Rotation.Y = _view.Rotation / ROTATION_RATIO;  // 回転角度
            cam.FieldOfView = _view.FieldOfView / FIELDOFVIEW_RATIO;   // 画角

            // The camera goes first, then the calibration.
            _projectionMapping.ConfigureMainCamera(cam);
            _projectionMapping.CalibrateProjector(config.Calibration);

            // UI上の表示を終了
            _projectionMapping.HideRectangle();
            _projectionMapping.HideStandard();
        }

        //---------------------------------------
        // 枠描画拡縮
        //---------------------------------------
        private void OnModelFieldOfViewChanged(int newValue) // FOVを変更
        {
            try
            {
                // Writes into the stored configuration at once, so the value is kept even if
                // Deactivate is never reached. For example, 123 becomes 12.3.
                var measureInfo = _calibrationInfo.GetConfig(_calibrationParam.RightStance);
                measureInfo.MainCamera.FieldOfView = newValue / FIELDOFVIEW_RATIO;
                _projectionMapping.ConfigureMainCamera(measureInfo.MainCamera);
                _view.FieldOfView = newValue;
            }
            catch (Exception error)
            {
                // Stopping the repeat keeps a failing update from being retried on every step
                // while the button is held.
                _presenterFieldOfView.Stop();
                _view.ShowError(LanguageManager.Instance.GetString("CALIB_PAPER_SCALECHANGEFAILED"));
                _logger.Error($"SetupWizardPresenter.OnModelRetioXChanged,ChangeSizeRectangle({newValue}),fail," + error.Message);
            }
        }

        //---------------------------------------
        // 枠回転
        //---------------------------------------
        private void OnModelRotationChanged(int newValue) // 回転角を変更
        {
            try
            {
                var measureInfo = _calibrationInfo.GetConfig(_calibrationParam.RightStance);
                // For example, -64 becomes -2.0.
                measureInfo.MainCamera.Rotation.Y = newValue / ROTATION_RATIO;
                _projectionMapping.ConfigureMainCamera(measureInfo.MainCamera);
                _view.Rotation = newValue;
            }
            catch (Exception error)
            {
                _presenterPaperRotation.Stop();
                _view.ShowError(LanguageManager.Instance.GetString("CALIB_BASELINE_ANGLECHANGEFAILED"));
                _logger.Error($"SetupWizardPresenter.OnModelRotationChanged,ChangeSizeRectangle({newValue}),fail," + error.Message);
            }
        }

        //---------------------------------------
        // A4枠描画
        //---------------------------------------
        private void OnA4Clicked(object sender, EventArgs e)
        {
            // 人体動作取得枠を用紙サイズに変更
            _calibrationInfo.SetCalibration(_calibrationParam.RightStance, _calibrationParam.UpsideDown, PaperSize.Enum.A4);
            // The config is re-read after SetCalibration so the frame uses the corners for the new
            // paper size.
            var measureInfo = _calibrationInfo.GetConfig(_calibrationParam.RightStance);
            _view.PaperSize = "A4";
            _projectionMapping.ShowRectangle(GetRectangleRatioX(measureInfo.Calibration.RightTop.Ideal.X - measureInfo.Calibration.LeftTop.Ideal.X),
                                    GetRectangleRatioZ(measureInfo.Calibration.RightTop.Ideal.Y - measureInfo.Calibration.RightBottom.Ideal.Y));
        }
        //---------------------------------------
        // レター枠描画
        //---------------------------------------
        private void OnLetterClicked(object sender, EventArgs e)
        {
            // Same flow as A4, but for Letter size.
            _calibrationInfo.SetCalibration(_calibrationParam.RightStance, _calibrationParam.UpsideDown, PaperSize.Enum.LETTER);
            var measureInfo = _calibrationInfo.GetConfig(_calibrationParam.RightStance);
            _view.PaperSize = "LETTER";
            _projectionMapping.ShowRectangle(GetRectangleRatioX(measureInfo.Calibration.RightTop.Ideal.X - measureInfo.Calibration.LeftTop.Ideal.X),
                                    GetRectangleRatioZ(measureInfo.Calibration.RightTop.Ideal.Y - measureInfo.Calibration.RightBottom.Ideal.Y));
        }

        public async Task<bool> CanProceedAsync()
        {
            // This page never blocks moving on.
            return await Task.FromResult(true);
        }
    }
}
