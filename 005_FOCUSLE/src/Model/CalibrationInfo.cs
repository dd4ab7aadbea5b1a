/*
 * Stores projection configurations for right-handed and left-handed use, keyed by the strings
 * Right and Left, along with the external device's identity and whether projection is onto the
 * floor. SetDefaultConfiguration fills one hand's Configuration with default display, camera,
 * equipment and calibration values, calling SetCalibration to place the four corner points of a
 * paper sheet. IsCalibrated accepts a Configuration only once its device-to-physical corners no
 * longer hold the placeholder those defaults write. CopyConfigurationFromRightToLeft mirrors one
 * hand's setup onto the other, and IndicateCoordinateUpdate switches the upside-down camera
 * offsets in place.
 */
using System.Collections.Generic;
using Projection.WrapperDirect;
using Projection.WrapperDirect.Parameter;
using Projection.WrapperDirect.Setting;

namespace FOCUSLE.Model
{
    public class CalibrationInfo
    {
        /// <summary>
        /// Placeholder that SetDefaultConfiguration writes into the device-to-physical Actual
        /// corners; IsCalibrated treats a left-top Actual X still equal to it as not yet
        /// calibrated.
        /// </summary>
        public const float EXT_POINT_DEFAULT_VALUE = 99999.0f;
        public const float PJ_POINT_DEFAULT_VALUE = 0.0f;

        public string ExtDeviceName { get; set; }
        public string ExtDeviceSN { get; set; }
        public bool IsFloorProjection { get; set; }

        /// <summary>
        /// The setter is public, so any replacement dictionary must still hold both Right and Left
        /// keys. GetConfig indexes it directly and throws KeyNotFoundException otherwise. Values
        /// stay null until SetDefaultConfiguration or CopyConfigurationFromRightToLeft fills them.
        /// </summary>
        public Dictionary<string, Configuration> Configurations { get; set; }

        public CalibrationInfo()
        {
            ExtDeviceName = null;
            ExtDeviceSN = null;
            IsFloorProjection = true;
            Configurations = new Dictionary<string, Configuration>();
            Configurations.Add("Right", null);
            Configurations.Add("Left", null);
        }

        private string GetRightLeftString(bool right)
        {
            return right ? "Right" : "Left";
        }

        public Configuration GetConfig(bool right)
        {
            return Configurations[GetRightLeftString(right)];
        }

        /// <summary>
        /// Returns false at the first missing piece: device name or serial, the hand's
        /// Configuration, or its Display or Equipment. For floor projection only, it also fails on
        /// a missing Calibration, a missing device-to-physical Calibration, or a left-top Actual X
        /// still at EXT_POINT_DEFAULT_VALUE. Only that one coordinate is compared; the other seven
        /// placeholders are not checked.
        /// </summary>
        public bool IsCalibrated(bool right_handed)
        {
            if (null == ExtDeviceName)
            {
                return false;
            }
            if (null == ExtDeviceSN)
            {
                return false;
            }

            var conf = GetConfig(right_handed);
            if (null == conf)
            {
                return false;
            }

            // もし1枚でもデフォルトの設定がされていない場合は
            // 不正と判定させる
            if (null == conf.Display)
            {
                return false;
            }
            if (null == conf.Equipment)
            {
                return false;
            }
            if (IsFloorProjection)
            {
                if (null == conf.Calibration)
                {
                    return false;
                }
                if (null == conf.CalibrationDeviceAndPhysical)
                {
                    return false;
                }
                if (EXT_POINT_DEFAULT_VALUE == conf.CalibrationDeviceAndPhysical.LeftTop.Actual.X)
                {
                    return false;
                }
            }
            return true;
        }

        // 投影位置キャリブレーションの初期値(プロジェクター上端設置の場合)
        public void SetDefaultConfiguration(bool right_handed, bool upsidedown)
        {
            // Each missing sub-object is created before it is written, so this works on a fresh
            // CalibrationInfo and overwrites every value it sets on an existing one.
            Configuration conf = GetConfig(right_handed);
            if (null == conf)
            {
                conf = new Configuration();
                Configurations[GetRightLeftString(right_handed)] = conf;
            }

            // ディスプレイ表示設定
            var disp = conf.Display;
            if (null == disp)
            {
                disp = new Display();
                conf.Display = disp;
            }
            // Right-handed use puts the 1920x1080 display at X = 1920, left-handed use at X =
            // 3840.
            disp.X = 1920 * (right_handed ? 1 : 2);
            disp.Y = 0;
            disp.Width = 1920;
            disp.Height = 1080;
            disp.Show = true;

            // カメラ(予め側でなく計測エリア目線)
            var camera = conf.MainCamera;
            if (null == camera)
            {
                camera = new Camera();
                conf.MainCamera = camera;
            }

            camera.FieldOfView = 18.0f; //18度
            camera.Rotation = new Vector(90f, 0f, 0f);
            camera.Position = new Vector(0f, 3f, 0f);

            // 投影座標情報 後に値入れて SetCalibration を呼ぶ。
            var calibration = conf.Calibration;
            if (null == calibration)
            {
                calibration = new Calibration();
                conf.Calibration = calibration;
            }
            // Must come after conf.Calibration exists, since SetCalibration writes into it
            // unchecked; it uses the A4 default.
            SetCalibration(right_handed, upsidedown);

            // カメラ(予め側でなくハンドル側)
            var measurement_camera = conf.MeasurementCamera;
            if (null == measurement_camera)
            {
                measurement_camera = new Camera();
                conf.MeasurementCamera = measurement_camera;
            }
            measurement_camera.FieldOfView = 19.0f; //19度
            measurement_camera.Rotation = new Vector(90f, 0f, 0f);
            // The Z offset is +0.1 upright and -0.1 upside down, the same values
            // IndicateCoordinateUpdate writes.
            measurement_camera.Position = new Vector(0f, 3f, (upsidedown ? -1 : 1) * 0.1f);

            var trajectory_camera = conf.TrajectoryCamera;
            if (null == trajectory_camera)
            {
                trajectory_camera = new Camera();
                conf.TrajectoryCamera = trajectory_camera;
            }
            trajectory_camera.FieldOfView = 19.0f; //19度
            trajectory_camera.Rotation = new Vector(90f, 0f, 0f);
            //トラジェクトリカメラの位置 内向きに 35 やや戻す（トラジェクトリの図形が見切れないため）
            trajectory_camera.Position = new Vector(0f, 1300.0f, (upsidedown ? 1 : -1) * 35);

            // 装置の設定
            var equipment = conf.Equipment;
            if (null == equipment)
            {
                equipment = new Equipment();
                conf.Equipment = equipment;
            }
            // LeftOrigin is the inverse of right_handed; CopyConfigurationFromRightToLeft inverts
            // it again when mirroring.
            equipment.FlipSideUp = upsidedown;
            equipment.LeftOrigin = !right_handed;
            equipment.Language = "";

            var calibration_and_device = conf.CalibrationDeviceAndPhysical;
            if (null == calibration_and_device)
            {
                calibration_and_device = new Calibration();
                conf.CalibrationDeviceAndPhysical = calibration_and_device;
            }
            // All four Actual corners start at EXT_POINT_DEFAULT_VALUE and all four Ideal corners
            // at PJ_POINT_DEFAULT_VALUE; IsCalibrated reads this state as not yet measured.
            calibration_and_device.LeftTop.Actual.X = EXT_POINT_DEFAULT_VALUE;
            calibration_and_device.LeftTop.Actual.Y = EXT_POINT_DEFAULT_VALUE;
            calibration_and_device.LeftBottom.Actual.X = EXT_POINT_DEFAULT_VALUE;
            calibration_and_device.LeftBottom.Actual.Y = EXT_POINT_DEFAULT_VALUE;
            calibration_and_device.RightTop.Actual.X = EXT_POINT_DEFAULT_VALUE;
            calibration_and_device.RightTop.Actual.Y = EXT_POINT_DEFAULT_VALUE;
            calibration_and_device.RightBottom.Actual.X = EXT_POINT_DEFAULT_VALUE;
            calibration_and_device.RightBottom.Actual.Y = EXT_POINT_DEFAULT_VALUE;
            calibration_and_device.LeftTop.Ideal.X = PJ_POINT_DEFAULT_VALUE;
            calibration_and_device.LeftTop.Ideal.Y = PJ_POINT_DEFAULT_VALUE;
            calibration_and_device.LeftBottom.Ideal.X = PJ_POINT_DEFAULT_VALUE;
            calibration_and_device.LeftBottom.Ideal.Y = PJ_POINT_DEFAULT_VALUE;
            calibration_and_device.RightTop.Ideal.X = PJ_POINT_DEFAULT_VALUE;
            calibration_and_device.RightTop.Ideal.Y = PJ_POINT_DEFAULT_VALUE;
            calibration_and_device.RightBottom.Ideal.X = PJ_POINT_DEFAULT_VALUE;
            calibration_and_device.RightBottom.Ideal.Y = PJ_POINT_DEFAULT_VALUE;
        }

        /// <summary>
        /// Needs GetConfig(right_handed) and its Calibration to exist, which
        /// SetDefaultConfiguration ensures before calling. Ideal corners are in metres and signed
        /// by hand and orientation; Actual corners use the same half-lengths in centimetres,
        /// without those signs. For A4 (297 x 210 mm), x = 0.1485 and z = 0.105. Right-handed
        /// upright then gives left-top Ideal (-0.1485, 0.105) and Actual (14.85, 10.5). Left-handed
        /// flips Ideal X to 0.1485, and upside-down flips both Ideal X and Y.
        /// </summary>
        public void SetCalibration(bool right_handed = true, bool upside_down = false,
            PaperSize.Enum enumPaperSize = PaperSize.Enum.A4)
        {
            // 右打ち->左打ち。 upsidedown->非upsidedown による賦与をオフセットする値(-1 or +1)
            int sign_left = right_handed ? 1 : -1;
            int sign_up = upside_down ? -1 : 1;

            var calibration = GetConfig(right_handed).Calibration;
            var x = PaperSize.GetHalfLengthOfXm(enumPaperSize);       // m -- 長辺
            var z = PaperSize.GetHalfLengthOfZm(enumPaperSize);       // m -- 短辺
            var X = x * 100.0f;   // cm -- 長辺
            var Z = z * 100.0f;   // cm -- 短辺

            // 投影の位置が --- 台車の移動で縮めた時の上部設置位置に固定
            // キャリブレーション設定 (左上)
            var point = calibration.LeftTop.Ideal;
            var point_actual = calibration.LeftTop.Actual;
            // The magnitude of this value, 0.1485 for A4, is what
            // PaperSize.GetEnumFromIdealLeftTopXm matches to recover the paper size.
            point.X = sign_left * sign_up * -x;
            point.Y = sign_up * z;
            point_actual.X = X;
            point_actual.Y = Z;

            // キャリブレーション設定 (左下)
            point = calibration.LeftBottom.Ideal;
            var point_actual_left_bottom = calibration.LeftBottom.Actual;
            point.X = sign_left * sign_up * -x;
            point.Y = sign_up * -z;
            point_actual_left_bottom.X = X;
            point_actual_left_bottom.Y = -Z;

            // キャリブレーション設定 (右下)
            point = calibration.RightBottom.Ideal;
            var point_right_bottom = calibration.RightBottom.Actual;
            point.X = sign_left * sign_up * x;
            point.Y = sign_up * -z;
            point_right_bottom.X = -X;
            point_right_bottom.Y = -Z;

            // キャリブレーション設定 (右上)
            point = calibration.RightTop.Ideal;
            var point_right_top = calibration.RightTop.Actual;
            point.X = sign_left * sign_up * x;
            point.Y = sign_up * z;
            point_right_top.X = -X;
            point_right_top.Y = Z;
        }

        /// <summary>
        /// With reverse false, Right is copied onto Left; with reverse true, Left is copied onto
        /// Right. The target is replaced by a Clone of the source, then its LeftOrigin is inverted
        /// and its four Ideal X values are negated to mirror it. Cameras, display and Actual
        /// corners stay as cloned. The source must already have Equipment and Calibration.
        /// </summary>
        public void CopyConfigurationFromRightToLeft(bool reverse)
        {
            var right_conf = GetConfig(!reverse);           // これをコピー
            Configurations[GetRightLeftString(reverse)] = right_conf.Clone();
            var left_conf = GetConfig(reverse);             // ここに貼る

            left_conf.Equipment.LeftOrigin = !right_conf.Equipment.LeftOrigin;
            left_conf.Calibration.LeftBottom.Ideal.X = -right_conf.Calibration.LeftBottom.Ideal.X;
            left_conf.Calibration.LeftTop.Ideal.X = -right_conf.Calibration.LeftTop.Ideal.X;
            left_conf.Calibration.RightBottom.Ideal.X = -right_conf.Calibration.RightBottom.Ideal.X;
            left_conf.Calibration.RightTop.Ideal.X = -right_conf.Calibration.RightTop.Ideal.X;
        }

        /// <summary>
        /// Changes only FlipSideUp and the Z positions of the two cameras, using the values
        /// SetDefaultConfiguration would choose: measurement -0.1 and trajectory 35 when upside
        /// down, +0.1 and -35 otherwise. Calibration corners are left as they were. Equipment and
        /// both cameras must already exist.
        /// </summary>
        public void IndicateCoordinateUpdate(bool right_handed, bool upsidedown)
        {
            var conf = GetConfig(right_handed);
            conf.Equipment.FlipSideUp = upsidedown;
            //計測カメラ、弾道カメラの位置を変更
            if (upsidedown)
            {
                conf.MeasurementCamera.Position.Z = -0.1f;
                conf.TrajectoryCamera.Position.Z = 35.0f;
            }
            else
            {
                conf.MeasurementCamera.Position.Z = 0.1f;
                conf.TrajectoryCamera.Position.Z = -35.0f;
            }
        }
    }
}
