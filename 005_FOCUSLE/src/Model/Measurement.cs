/*
 * Lists the unit choices offered for each kind of measurement and holds one unit setting per kind.
 * MeasurementUnits returns fixed, ordered lists whose positions match the integer selections
 * stored in AppSettings, and it can turn those lists into ID strings. MeasurementSetting creates
 * the settings, and Update copies the saved selections into them by indexing those lists.
 */
using System.Collections.Generic;

namespace FOCUSLE.Model
{
    /// <summary>
    /// 一つ一つの値の単位は複数あるので、その選択肢をセレクターが保持して、
    /// 選択が変更された場合に単位を変更する
    /// </summary>
    public static class MeasurementUnits
    {   // 距離
        /// <summary>
        /// Position matters here: Update reads index 0 as yards, 1 as feet and 2 as meters.
        /// </summary>
        public static List<LengthUnit> GetDistanceUnits()
        {
            return new List<LengthUnit>
            {   
                LengthUnit.Yard,
                LengthUnit.Feet,
                LengthUnit.Meter
            };
        }

        public static List<LengthUnit> GetShortUnits()
        {
            return new List<LengthUnit>
            {
                LengthUnit.Inch,
                LengthUnit.MILLIMETER
            };
        }

        /// <summary>
        /// Update reads index 0 as miles per hour, 1 as km/h and 2 as meters per second.
        /// </summary>
        public static List<SpeedUnit> GetSpeedUnits()
        {
            return new List<SpeedUnit>
            {
                SpeedUnit.MILE_HOUR,
                SpeedUnit.KM_HOUR,
                SpeedUnit.METER_SEC
            };
        }

        /// <summary>
        /// IDs come out in the same order as the input, so an index into the result names the same
        /// unit as that index in the input list.
        /// </summary>
        private static List<string> GetStrings(List<LengthUnit> ids)
        {
            List<string> strings = new List<string>();
            foreach(var unit in ids)
            {
                strings.Add(LengthUnitId.GetId(unit));
            }
            return strings;
        }

        private static List<string> GetStrings(List<SpeedUnit> ids)
        {
            List<string> strings = new List<string>();
            foreach (var unit in ids)
            {
                strings.Add(SpeedUnitId.GetId(unit));
            }
            return strings;
        }

        public static List<string> GetDistanceUnitStrings()
        {
            return GetStrings(GetDistanceUnits());
        }

        public static List<string> GetShortUnitStrings()
        {
            return GetStrings(GetShortUnits());
        }

        public static List<string> GetSpeedUnitStrings()
        {
            return GetStrings(GetSpeedUnits());
        }
    }

    /// <summary>
    /// 単位の設定を扱うクラス
    /// </summary>
    public class MeasurementSetting
    {

        // この単位の方が本来使われているが、この単位でしか提供されていないリソースがあるので対応
        public LengthSetting DistanceSetting;       // 距離の単位設定クラスのインスタンス
        public LengthSetting OfflineSetting;        // オフラインの単位設定クラスのインスタンス
        public AngleSetting AngleSetting;           // 角度の単位設定クラスインスタンス
        public SpinSetting SpinSetting;             // 回転数の単位設定クラスのインスタンス
        public SpeedSetting SpeedSetting;           // 速度の単位設定クラスのインスタンス
        public LengthSetting CarrySetting;          // キャリーの単位設定クラスのインスタンス
        public LengthSetting ShortSetting;          // 短い長さの単位設定クラスのインスタンス

        /// <summary>
        /// Every setting starts at its enum default except ShortSetting, which starts at
        /// millimeters until Update runs.
        /// </summary>
        public MeasurementSetting()
        {
            DistanceSetting = new LengthSetting();
            OfflineSetting = new LengthSetting();
            AngleSetting = new AngleSetting() ;
            SpinSetting = new SpinSetting();
            SpeedSetting = new SpeedSetting();
            CarrySetting = new LengthSetting();
            ShortSetting = new LengthSetting();
            ShortSetting.SetCurrent(LengthUnit.MILLIMETER);
        }
        
        // AppSettingを変更したときに更新処理を行う。 Measurementの初期化と同時に呼ぶ
        public void Update(AppSettings appSettings)
        {
            // top画面上昇中は、AppSetting更新されることはないので、この方法をとった。
            var speedUnit = MeasurementUnits.GetSpeedUnits()[appSettings.SpeedUnit];
            SpeedSetting.SetCurrent(speedUnit);

            // One distance choice sets distance, offline and carry together, so after Update they
            // share one unit.
            var distanceUnit = MeasurementUnits.GetDistanceUnits()[appSettings.DistanceUnit];
            DistanceSetting.SetCurrent(distanceUnit);
            OfflineSetting.SetCurrent(distanceUnit);
            CarrySetting.SetCurrent(distanceUnit);

            // The short-length index must be 0 (inches) or 1 (millimeters). Other values throw
            // ArgumentOutOfRangeException, and so do out-of-range speed and distance indexes.
            // Update leaves the angle and spin settings as they are.
            var shortUnit = MeasurementUnits.GetShortUnits()[appSettings.ShortUnit];
            this.ShortSetting.SetCurrent(shortUnit);
        }


    }
}
