/*
 * Holds the user's display preferences, all given defaults in the constructor, and lists the
 * measurement categories the display can offer. The three unit fields store positions in the lists
 * returned by MeasurementUnits rather than unit values. Those lists must therefore keep their
 * order for stored settings to keep their meaning.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Projection.WrapperIndirection.Measurement;
using FOCUSLE.Util;

namespace FOCUSLE.Model
{
    public class AppSettings
    {
        // 画面設定関係
        public string ActivationCode { get; set; }
        public DispLanguageEnum DispLanguage { get; set; }
        public bool RightStance { get; set; }
        public List<int> VisibleItems { get; set; }
        public int DistanceUnit { get; set; }
        public int ShortUnit { get; set; }
        public int SpeedUnit { get; set; }
        private string _shotColor;
        /// <summary>
        /// The setter silently ignores null or anything not of the form # followed by six hex
        /// digits, keeping the previous colour; #ffd700 is accepted, while FFD700 or #FFF are
        /// dropped.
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
            // Starts with three of the categories from GetDisplayMeasurementList shown.
            VisibleItems = new List<int> { (int)EnumCategory.SpinAxis,
                (int)EnumCategory.TotalDistance, (int)EnumCategory.BallSpeed};
            // Indices into MeasurementUnits' lists, as MeasurementSetting.Update reads them.
            DistanceUnit = MeasurementUnits.GetDistanceUnits().IndexOf(LengthUnit.Meter);
            ShortUnit = MeasurementUnits.GetShortUnits().IndexOf(LengthUnit.MILLIMETER);
            SpeedUnit = MeasurementUnits.GetSpeedUnits().IndexOf(Model.SpeedUnit.KM_HOUR);
            RightStance = true;
            // Written to the field directly, so this default does not pass through the setter's
            // format check.
            _shotColor = "#FFD700";
        }

        /// <summary>
        /// Builds a new list on each call, in the order the categories are offered, so a caller may
        /// modify it without affecting other callers.
        /// </summary>
        public static List<EnumCategory> GetDisplayMeasurementList()
        {
            return new List<EnumCategory>
            {
                EnumCategory.BallSpeed,
                EnumCategory.LaunchAngle,
                EnumCategory.LaunchDirection,
                EnumCategory.BackSpin,
                EnumCategory.SideSpin,
                EnumCategory.TotalSpin,
                EnumCategory.SpinAxis,
                EnumCategory.HeadSpeed,
                EnumCategory.ClubPath,
                EnumCategory.FaceToTarget,
                EnumCategory.FaceToPath,
                EnumCategory.AttackAngle,
                EnumCategory.LieAngle,
                EnumCategory.LoftAngle,
                EnumCategory.HorizontalHittingPoint,
                EnumCategory.VerticalHittingPoint,
                EnumCategory.FaceAxis,
                EnumCategory.EffectiveLoft,
                EnumCategory.ClosingRate,
                EnumCategory.SmashFactor,
                EnumCategory.Carry,
                EnumCategory.Offline,
                EnumCategory.TotalDistance,
                EnumCategory.DescentAngle,
                EnumCategory.PeakHeight
            };
        }
    }
}
