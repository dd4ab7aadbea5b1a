/*
 * Names kinds of ball, club and flight measurements; it shares the name EnumCategory with the club
 * enum and is told apart only by namespace.
 */
namespace Projection.WrapperIndirection.Measurement
{
    public enum EnumCategory
    {
        Unknown = 0,
        /// <summary>
        /// Implicitly 1; each later member counts up by one, so inserting or reordering members
        /// shifts every value after it.
        /// </summary>
        BallSpeed,
        LaunchAngle,
        LaunchDirection,
        BackSpin,
        SideSpin,
        TotalSpin,
        SpinAxis,
        HeadSpeed,
        ClubPath,
        FaceToTarget,
        FaceToPath,
        AttackAngle,
        LieAngle,
        LoftAngle,
        HorizontalHittingPoint,
        VerticalHittingPoint,
        FaceAxis,
        EffectiveLoft,
        ClosingRate,
        SmashFactor,
        Carry,
        Offline,
        TotalDistance,
        DescentAngle,
        PeakHeight
    }

}
