/*
 * Converts a Zenlanix device shot into the app's `Model.Shot`. For each measurement,
 * `float.MaxValue` in the source marks a missing reading, and the quantity is then built without a
 * value. Otherwise the quantity gets the reading in the device's units (degrees, rpm, m/s, meters
 * or millimeters) and the matching display setting. Face-to-path, smash factor, spin axis and
 * total spin are derived from two readings each and count as missing when either input is missing.
 * The trajectory is thinned into `Ball` points before the shot is returned.
 */
using FOCUSLE.Model;
using Projection.WrapperIndirection;
using Projection.WrapperIndirection.Measurement;
using Projection.WrapperIndirection.Result;
using System;


namespace FOCUSLE.Model
{
    public class ShotFactory
    {
        public Shot CreateShotForFSSDevice(MeasurementSetting setting, Zenlanix.Result.Shot fss_shot)
        {
            Shot result = new Shot();

            // Each measurement follows the same two-way choice, so a missing field still gets an
            // entry under its category key. Consumers can rely on every category listed here being
            // present.
            if (fss_shot.VerticalPath == float.MaxValue)
                result.Measurements[EnumCategory.AttackAngle] = new AngleUpDownQuantity(setting.AngleSetting, AngleUnit.Degree);
            else
                result.Measurements[EnumCategory.AttackAngle] = new AngleUpDownQuantity(setting.AngleSetting, AngleUnit.Degree, fss_shot.VerticalPath);

            if (fss_shot.BackSpin == float.MaxValue)
                result.Measurements[EnumCategory.BackSpin] = new SpinQuantity(setting.SpinSetting, SpinUnit.RPM);
            else
                result.Measurements[EnumCategory.BackSpin] = new SpinQuantity(setting.SpinSetting, SpinUnit.RPM, fss_shot.BackSpin);

            if (fss_shot.BallSpeed == float.MaxValue)
                result.Measurements[EnumCategory.BallSpeed] = new SpeedQuantity(setting.SpeedSetting, SpeedUnit.METER_SEC);
            else
                result.Measurements[EnumCategory.BallSpeed] = new SpeedQuantity(setting.SpeedSetting, SpeedUnit.METER_SEC, fss_shot.BallSpeed);

            // Carry and total distance share `CarrySetting`, while peak height further down uses
            // `DistanceSetting`.
            if (fss_shot.Carry == float.MaxValue)
                result.Measurements[EnumCategory.Carry] = new LengthQuantity(setting.CarrySetting, LengthUnit.Meter, 0);
            else
                result.Measurements[EnumCategory.Carry] = new LengthQuantity(setting.CarrySetting, LengthUnit.Meter, 0, fss_shot.Carry);

            // Closing rate is copied in the device's own units, with no unit or display setting
            // attached.
            if (fss_shot.ClosingRateSec == float.MaxValue)
                result.Measurements[EnumCategory.ClosingRate] = new Quantity(0);
            else
                result.Measurements[EnumCategory.ClosingRate] = new Quantity(0, fss_shot.ClosingRateSec);

            if (fss_shot.HorizontalPath == float.MaxValue)
                result.Measurements[EnumCategory.ClubPath] = new AngleInOutQuantity(setting.AngleSetting, AngleUnit.Degree);
            else
                result.Measurements[EnumCategory.ClubPath] = new AngleInOutQuantity(setting.AngleSetting, AngleUnit.Degree, fss_shot.HorizontalPath);

            if (fss_shot.EffectiveLoft == float.MaxValue)
                result.Measurements[EnumCategory.EffectiveLoft] = new Quantity(1);
            else
                result.Measurements[EnumCategory.EffectiveLoft] = new Quantity(1, fss_shot.EffectiveLoft);

            if (fss_shot.FAxis == float.MaxValue)
                result.Measurements[EnumCategory.FaceAxis] = new Quantity(1);
            else
                result.Measurements[EnumCategory.FaceAxis] = new Quantity(1, fss_shot.FAxis);

            // Face-to-path is face angle minus club path, for example a face of 3° and a path of
            // 1° give 2°. It is missing when either input is missing.
            if (fss_shot.FaceAngle == float.MaxValue || fss_shot.HorizontalPath == float.MaxValue)
                result.Measurements[EnumCategory.FaceToPath] = new AngleOpenCloseQuantity(setting.AngleSetting, AngleUnit.Degree);
            else
                result.Measurements[EnumCategory.FaceToPath] = new AngleOpenCloseQuantity(setting.AngleSetting, AngleUnit.Degree, fss_shot.FaceAngle - fss_shot.HorizontalPath);

            if (fss_shot.FaceAngle == float.MaxValue)
                result.Measurements[EnumCategory.FaceToTarget] = new AngleOpenCloseQuantity(setting.AngleSetting, AngleUnit.Degree);
            else
                result.Measurements[EnumCategory.FaceToTarget] = new AngleOpenCloseQuantity(setting.AngleSetting, AngleUnit.Degree, fss_shot.FaceAngle);

            // Smash is ball speed over club speed, e.g. 70 / 46.7 is about 1.5. It is unmeasured
            // when club speed is zero or shown as unmeasured below (above 100 m/s).
            if (fss_shot.BallSpeed == float.MaxValue || fss_shot.ClubSpeed == 0f || fss_shot.ClubSpeed > 100f)
                result.Measurements[EnumCategory.SmashFactor] = new Quantity(2);
            else
                result.Measurements[EnumCategory.SmashFactor] = new Quantity(2, fss_shot.BallSpeed / fss_shot.ClubSpeed);

            // There is no `float.MaxValue` check here because that sentinel is also above 100, so
            // a missing club speed lands in the same branch as an out-of-range one.
            if (fss_shot.ClubSpeed > 100f)
                result.Measurements[EnumCategory.HeadSpeed] = new SpeedQuantity(setting.SpeedSetting, SpeedUnit.METER_SEC);
            else
                result.Measurements[EnumCategory.HeadSpeed] = new SpeedQuantity(setting.SpeedSetting, SpeedUnit.METER_SEC, fss_shot.ClubSpeed);

            if (fss_shot.HorizontalImpact == float.MaxValue)
                result.Measurements[EnumCategory.HorizontalHittingPoint] = new LengthToeHeelQuantity(setting.ShortSetting, LengthUnit.MILLIMETER);
            else
                result.Measurements[EnumCategory.HorizontalHittingPoint] = new LengthToeHeelQuantity(setting.ShortSetting, LengthUnit.MILLIMETER, fss_shot.HorizontalImpact);

            if (fss_shot.LaunchAngle == float.MaxValue)
                result.Measurements[EnumCategory.LaunchAngle] = new AngleQuantity(setting.AngleSetting, AngleUnit.Degree);
            else
                result.Measurements[EnumCategory.LaunchAngle] = new AngleQuantity(setting.AngleSetting, AngleUnit.Degree, fss_shot.LaunchAngle);

            if (fss_shot.Azimuth == float.MaxValue)
                result.Measurements[EnumCategory.LaunchDirection] = new AngleRightLeftQuantity(setting.AngleSetting, AngleUnit.Degree);
            else
                result.Measurements[EnumCategory.LaunchDirection] = new AngleRightLeftQuantity(setting.AngleSetting, AngleUnit.Degree, fss_shot.Azimuth);

            if (fss_shot.Lie == float.MaxValue)
                result.Measurements[EnumCategory.LieAngle] = new AngleUpDownQuantity(setting.AngleSetting, AngleUnit.Degree);
            else
                result.Measurements[EnumCategory.LieAngle] = new AngleUpDownQuantity(setting.AngleSetting, AngleUnit.Degree, fss_shot.Lie);

            if (fss_shot.Loft == float.MaxValue)
                result.Measurements[EnumCategory.LoftAngle] = new AngleQuantity(setting.AngleSetting, AngleUnit.Degree);
            else
                result.Measurements[EnumCategory.LoftAngle] = new AngleQuantity(setting.AngleSetting, AngleUnit.Degree, fss_shot.Loft);

            if (fss_shot.Offline == float.MaxValue)
                result.Measurements[EnumCategory.Offline] = new LengthRightLeftQuantity(setting.OfflineSetting, LengthUnit.Meter);
            else
                result.Measurements[EnumCategory.Offline] = new LengthRightLeftQuantity(setting.OfflineSetting, LengthUnit.Meter, fss_shot.Offline);

            if (fss_shot.SideSpin == float.MaxValue)
                result.Measurements[EnumCategory.SideSpin] = new SpinRightLeftQuantity(setting.SpinSetting, SpinUnit.RPM);
            else
                result.Measurements[EnumCategory.SideSpin] = new SpinRightLeftQuantity(setting.SpinSetting, SpinUnit.RPM, fss_shot.SideSpin);

            // Spin axis and total spin both need back spin and side spin, so one missing value
            // leaves both without a value.
            if (fss_shot.BackSpin == float.MaxValue || fss_shot.SideSpin == float.MaxValue)
            {
                result.Measurements[EnumCategory.SpinAxis] = new AngleLeftRightQuantity(setting.AngleSetting, AngleUnit.Degree);
                result.Measurements[EnumCategory.TotalSpin] = new SpinQuantity(setting.SpinSetting, SpinUnit.RPM);
            }
            else
            {
                // The axis is 90° minus atan2(back, side) in degrees. Pure backspin (3000, 0)
                // gives 90 − 90 = 0°, while (3000, 3000) gives 45° and (3000, −3000) gives −45°.
                result.Measurements[EnumCategory.SpinAxis] = new AngleLeftRightQuantity(setting.AngleSetting, AngleUnit.Degree, 90.0f - (float)(Math.Atan2(fss_shot.BackSpin, fss_shot.SideSpin) * 180.0 / Math.PI));
                // Total spin is the length of the back and side spin pair, for example 3000 and
                // 4000 rpm give 5000 rpm.
                result.Measurements[EnumCategory.TotalSpin] = new SpinQuantity(setting.SpinSetting, SpinUnit.RPM, (float)Math.Sqrt(Math.Pow(fss_shot.BackSpin, 2) + Math.Pow(fss_shot.SideSpin, 2)));
            }

            if (fss_shot.TotalDistance == float.MaxValue)
                result.Measurements[EnumCategory.TotalDistance] = new LengthQuantity(setting.CarrySetting, LengthUnit.Meter, 0);
            else
                result.Measurements[EnumCategory.TotalDistance] = new LengthQuantity(setting.CarrySetting, LengthUnit.Meter, 0, fss_shot.TotalDistance);

            if (fss_shot.DescentAngle == float.MaxValue)
                result.Measurements[EnumCategory.DescentAngle] = new AngleLeftRightQuantity(setting.AngleSetting, AngleUnit.Degree);
            else
                result.Measurements[EnumCategory.DescentAngle] = new AngleLeftRightQuantity(setting.AngleSetting, AngleUnit.Degree, fss_shot.DescentAngle);

            // Peak height reads only the Y component of the ball's peak point.
            if (fss_shot.BallPeak.Y == float.MaxValue)
                result.Measurements[EnumCategory.PeakHeight] = new LengthQuantity(setting.DistanceSetting, LengthUnit.Meter, 1);
            else
                result.Measurements[EnumCategory.PeakHeight] = new LengthQuantity(setting.DistanceSetting, LengthUnit.Meter, 1, fss_shot.BallPeak.Y);

            if (fss_shot.VerticalImpact == float.MaxValue)
                result.Measurements[EnumCategory.VerticalHittingPoint] = new LengthHighLowQuantity(setting.ShortSetting, LengthUnit.MILLIMETER);
            else
                result.Measurements[EnumCategory.VerticalHittingPoint] = new LengthHighLowQuantity(setting.ShortSetting, LengthUnit.MILLIMETER, fss_shot.VerticalImpact);

            /// trajectory
            float prev_x = -100.0f;
            // The start point is set far from any real sample so that the first trajectory point
            // passes the distance test, unless it lies within 5 units of (−100, −100, −100).
            float prev_y = -100.0f;
            float prev_z = -100.0f;
            // Points are visited in the order the source collection yields them, and the key of
            // each kept point is reused as its key in the result.
            foreach (var coord in fss_shot.Trajectorys)
            {
                // Squared distance to the last kept point is compared against 5² = 25, which
                // avoids a square root. For points at x = 0, 3, 6 on one line, 0 and 6 are kept
                // and 3 is dropped.
                float dist = (coord.Value.X - prev_x) * (coord.Value.X - prev_x) + (coord.Value.Y - prev_y) * (coord.Value.Y - prev_y) + (coord.Value.Z - prev_z) * (coord.Value.Z - prev_z);
                if (dist > 5.0f * 5.0f)
                {
                    // The source X and Z axes are swapped into the model's `Vector`. Degree is
                    // left as a zero vector and every kept point is marked valid.
                    Ball ball = new Ball()
                    {
                        Location = new Vector() { X = coord.Value.Z, Y = coord.Value.Y, Z = coord.Value.X },
                        Degree = new Vector(),
                        Valid = true
                    };
                    result.Trajectory.Balls.Add(coord.Key, ball);
                    // Only kept points move the reference, so a run of small steps is measured
                    // from the last kept point rather than from its neighbor.
                    prev_x = coord.Value.X;
                    prev_y = coord.Value.Y;
                    prev_z = coord.Value.Z;
                }
            }

            return result;
        }
    }
}
