/*
 * Presents the page where the user picks the projection screen, the stance and the upside-down
 * orientation, with a preview shown while the page is active. Activate builds a
 * DisplaySelectionLogic for the current stance's configuration and copies its values into the
 * view. The view's change events reapply settings at once. Deactivate writes the view's choices
 * back into the shared CalibrationInfo and CalibrationParam and saves the chosen screen.
 */
using CalibrationLE.Views.Pages;
using System;
using System.Threading.Tasks;
using FOCUSLE.Model;
using FOCUSLE.Integration;
using FOCUSLE.Util;
using System.Windows.Forms;
using Projection.WrapperDirect.Setting;
using Projection.WrapperDirect.Parameter;

namespace CalibrationLE.Presenters.Pages
{
    /// <summary>
    /// ユーザーが射影する先のディスプレイを選択するページのプレゼンター
    /// </summary>
    public class DisplaySelectionPresenter : IPagePresenter
    {
        private readonly IDisplaySelectionView _view;
        private DisplaySelectionLogic _logic;
        private readonly ILogger _logger;
        private readonly IProjectionMapping _projectionMapping;
        private CalibrationInfo _calInfo;
        private CalibrationParam _calibrationParam;
        /// <summary>
        /// Fixed at construction, this only decides whether the view's DisableSelectChange or
        /// EnableSelectChange is called.
        /// </summary>
        private readonly bool Second;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="view"></param>
        /// <param name="projectionMapping"></param>
        /// <param name="logger"></param>
        /// <param name="second"></param>
        public DisplaySelectionPresenter(IDisplaySelectionView view, IProjectionMapping projectionMapping, ILogger logger, bool second = false)
        {
            _view = view;
            _projectionMapping = projectionMapping;
            _logger = logger;
            Second = second;

            // View events
            _view.ChangeClicked += OnChangeClicked;
            _view.UpsideDownChanged += OnUpsideDownChanged;
            _view.StanceChanged += OnHandChanged;

            if (Second)
            {
                _view.DisableSelectChange();
            }
            else
            {
                _view.EnableSelectChange();
            }
        }

        /// <summary>
        /// 本ページに遷移してきたときの処理。
        /// </summary>
        /// <param name="info"></param>
        public void Activate(CalibrationInfo info, CalibrationParam cal_param)
        {
            _view.SetTextToDisplay();
            _view.SetButtonExplanation();

            _logger.Debug(string.Format("DisplaySelectionPresenter.Activate isFloorProjection={0}", info.IsFloorProjection));
            _calibrationParam = cal_param;
            _calInfo = info;
            Configuration config = _calInfo.GetConfig(_calibrationParam.RightStance);
            // A missing configuration is replaced by a default built from the current stance and
            // upside-down flag and then read again, so config is used below without further
            // checks.
            if (config == null)
            {
                // 右手の右なので前提無し
                _calInfo.SetDefaultConfiguration(_calibrationParam.RightStance, _calibrationParam.UpsideDown);
                config = _calInfo.GetConfig(_calibrationParam.RightStance);
            }
            // A new logic object is built on each activation, so screen selection starts again
            // from the saved display or the fallback.
            _logic = new DisplaySelectionLogic(config, _logger, _projectionMapping);
            _logic.Init(_view.MyDisplayName);
            _view.IsFloorProjection = _calInfo.IsFloorProjection;
            _view.RightStance = _calibrationParam.RightStance;
            _view.UpsideDown = config.Equipment.FlipSideUp;
            _projectionMapping.ShowPreview();
        }

        /// <summary>
        /// 本ページから移動する時の処理。
        /// </summary>
        public void Deactivate()
        {
            _logger.Debug(string.Format("DisplaySelectionPresenter.Deactivate isFloorProjection={0} right={1} up={2}",
                _view.IsFloorProjection, _calibrationParam.RightStance, _calibrationParam.UpsideDown));
            // The view's values become shared state only here, so this page's changes reach later
            // pages and the wizard's save when the page is left.
            _calInfo.IsFloorProjection = _view.IsFloorProjection;
            _calibrationParam.RightStance = _view.RightStance;
            _calibrationParam.UpsideDown = _view.UpsideDown;

            _logic.Save();
            _projectionMapping.HidePreview();
        }

        /// <summary>
        /// 「変更」のクリック時に呼ばれるメソッドです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        protected virtual void OnChangeClicked(object sender, EventArgs ea)
        {
            _logic.MoveNext(_view.MyDisplayName);
        }

        /// <summary>
        /// このページから次へのページに移動しようとした際に呼ばれます。
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CanProceedAsync()
        {
            // This page never blocks Next.
            return await Task.FromResult(true);
        }

        private void OnUpsideDownChanged(object sender, EventArgs ea)
        {
            // 即時の設定ではうまく動かない
            Configuration config = _calInfo.GetConfig(_view.RightStance);
            _calInfo.IndicateCoordinateUpdate(_view.RightStance, _view.UpsideDown);
            // _calibrationParam.UpsideDown is not modified yet, but _view.UpsideDown
            _projectionMapping.Equipment(config.Equipment);
            // Hiding the preview and showing it again after Equipment is how the new orientation
            // reaches the projection.
            _projectionMapping.HidePreview();
            _projectionMapping.ShowPreview();
        }
        private void OnHandChanged(object sender, EventArgs ea)
        {
            // If the chosen stance has no configuration, CopyConfigurationFromRightToLeft is
            // called with the opposite of the stance still held in _calibrationParam. A new logic
            // object then reruns screen selection for that configuration, and the view takes its
            // FlipSideUp value.
            bool newright = _view.RightStance;
            if (_calInfo.GetConfig(newright) == null)
            {
                _calInfo.CopyConfigurationFromRightToLeft(!_calibrationParam.RightStance);
            }
            Configuration config = _calInfo.GetConfig(_view.RightStance);
            _logic = new DisplaySelectionLogic(config, _logger, _projectionMapping);
            _logic.Init(_view.MyDisplayName);
            _view.UpsideDown = config.Equipment.FlipSideUp;
        }
    }
}
