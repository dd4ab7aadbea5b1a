using Projection.WrapperDirect.Parameter;
using Projection.WrapperDirect.Setting;
using System.Collections.Generic;
using Projection.WrapperIndirection.Result;

namespace FOCUSLE.Integration
{
    public interface IProjectionMapping
    {
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="activationCode"></param>
        /// <param name="softwareName"></param>
        /// <param name="softwareVersion"></param>
        /// <param name="config"></param>
        /// <exception cref="">エラー</exception>
        void Initialize(string activationCode, string softwareName, string softwareVersion, Projection.WrapperDirect.Setting.Configuration config, bool isShowFloor);

        /// <summary>
        /// 初期化しているかどうか
        /// </summary>
        /// <returns></returns>
        bool IsInitialized();

        /// <summary>
        /// 後処理
        /// </summary>
        void Destroy();

        /// <summary>
        /// プロジェクターを動かします
        /// </summary>
        /// <param name="Display"></param>
        void MoveDisplay(Projection.WrapperDirect.Parameter.Display Display);

        /// <summary>
        /// 四角を表示する
        /// </summary>
        void ShowRectangle(float x, float z);

        /// <summary>
        /// Draws the rectangle at the given centre with the given scale.
        /// </summary>
        void ShowReadingRange(float x_center, float z_center, float x_scale, float z_scale);

        /// <summary>
        /// 四角を非表示にする
        /// </summary>
        void HideRectangle();
        void HideReadingRange();

        /// <summary>
        /// 打席中心位置を表示する
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        void ShowCircle(float x, float y);

        /// <summary>
        /// 打席中心位置を非表示にする
        /// </summary>
        void HideCircle();

        /// <summary>
        /// 打席中心位置を移動する
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        void MoveCircle(float x, float y);

        /// <summary>
        /// 標的中心位置を表示する
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="ball"></param>
        void ShowStandard(float x, float y, bool ball);

        /// <summary>
        /// Puts the target at the origin; find marks whether a ball was found.
        /// </summary>
        void ShowStandardToCenter(bool find);

        /// <summary>
        /// 標的中心位置を非表示にする
        /// </summary>
        void HideStandard();

        /// <summary>
        /// ショットの結果を表示する
        /// </summary>
        /// <param name="shot"></param>
        /// <param name="meas_shown"></param>
        void ShowShot(ShotInfo shot, List<int> meas_shown);

        /// <summary>
        /// ショットを非表示にする
        /// </summary>
        void HideShot();

        /// <summary>
        /// プロジェクターの歪み調整後の基本アライメントの書き込み
        /// </summary>
        /// <param name="param"></param>
        void CalibrateProjector(Projection.WrapperDirect.Parameter.Calibration param);

        /// <summary>
        /// メインカメラの天井撮影時の撮影パラメータの設定
        /// </summary>
        /// <param name="param"></param>
        void ConfigureMainCamera(Projection.WrapperDirect.Parameter.Camera param);

        /// <summary>
        /// 歪み調整後の基本アライメントの書き込み
        /// </summary>
        /// <param name="param"></param>
        void Equipment(Projection.WrapperDirect.Parameter.Equipment param);

        void ShowPreview();

        void HidePreview();

        /// <summary>
        /// The colour is used by later ShowShot calls.
        /// </summary>
        void SetShotColor(string color);
    }
}
