using System.Collections.Generic;
using System.Text.RegularExpressions;
using Projection.WrapperIndirection.Measurement;
using FOCUSLE.Util;

namespace FOCUSLE.Model
{
    /// <summary>
    /// User settings; the constructor sets the defaults.
    /// </summary>
    public class AppSettings
    {
        // 画面設定関係
        public string ActivationCode { get; set; }
        public DispLanguageEnum DispLanguage { get; set; }
        public bool RightStance { get; set; }
        /// <summary>
        /// EnumCategory values stored as int.
        /// </summary>
        public List<int> VisibleItems { get; set; }
        public int DistanceUnit { get; set; }
        public int ShortUnit { get; set; }
        public int SpeedUnit { get; set; }
        private string _shotColor;
        /// <summary>
        /// Null or malformed values are ignored and the previous colour stays, e.g. "#FFD700" is
        /// accepted but "FFD700" or "#FFF" change nothing.
        /// </summary>
        public string ShotColor
        {
            get { return _shotColor; }
            set
            {
                // 有効な16進数カラーコード（形式：#RRGGBB）であることを確認
                if (value != null && Regex.IsMatch(value, @"^#[0-9a-fA-F]{6}$"))
                {
                    _shotColor = value;
                }
            }
        }

        public AppSettings()
        {
            ActivationCode = null;
            DispLanguage = LanguageManager.DefaultLanguage;
            VisibleItems = new List<int> { (int)EnumCategory.SPIN_AXIS,
                (int)EnumCategory.DRIVING_DISTANCE, (int)EnumCategory.TRAJECTORY};
            DistanceUnit = (int)Projection.WrapperDirect.EnumDistanceUnit.METER;
            ShortUnit = (int)Projection.WrapperDirect.EnumDistanceUnit.METER;
            SpeedUnit = (int)Projection.WrapperDirect.EnumSpeedUnit.KM_PER_SEC;
            RightStance = true;
            _shotColor = "#FFD700";
        }

        /// <summary>
        /// A new list on each call, so callers may change it freely.
        /// </summary>
        public static List<EnumCategory> GetDisplayMeasurementList()
        {
            return new List<EnumCategory>
            {
                EnumCategory.HAND_SPEED,
                EnumCategory.HAND_ACCELERATION,
                EnumCategory.HANDLE_SPEED,
                EnumCategory.HANDLE_ROTATIONAL_SPEED,
                EnumCategory.HEAD_SPEED,
                EnumCategory.HEAD_ACCELERATION,
                EnumCategory.BALL_SPEED,
                EnumCategory.SPIN_RPM,
                EnumCategory.SPIN_AXIS,
                EnumCategory.SMASH_FACTOR,
                EnumCategory.DRIVING_DISTANCE,
                EnumCategory.DRIVING_DIRECTION,
                EnumCategory.DRIVING_CARRY,
                EnumCategory.DRIVING_LAUNCH_ANGLE,
                EnumCategory.DRIVING_LAUNCH_DIRECTION,
                EnumCategory.DRIVING_MAX_HEIGHT,
                EnumCategory.TRAJECTORY,
                EnumCategory.ACUTE_ANGLE,
                EnumCategory.KNOB_RADIUS,
                EnumCategory.KNOB_CENTER,
                EnumCategory.BALL_POSITION,
                EnumCategory.WEIGHT_CENTER
            };
        }
    }
}
