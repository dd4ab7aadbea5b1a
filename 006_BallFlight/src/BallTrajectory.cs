/*
 * Simulates a ball's flight from launch data by integrating velocity, position and air path length
 * with fixed-step fourth-order Runge–Kutta, storing each step as an FSS.BallPosition in the shared
 * samples array. CalculateTrajectory or CalculateTrajectoryAsync first sets stopHeight,
 * sampleCapacity, launch and a pre-filled samples array. evaluate then turns back and side spin
 * into a spin rate and an axis tilt, and calls SimulateFlight. SimulateFlight works in a frame
 * aligned with the launch direction and calls RungeKuttaStep, which uses Derivatives for drag,
 * spin-driven side force and gravity; every written sample is rotated about the vertical by the
 * azimuth. When bounce is requested, SimulateBounce and SimulateRollStep continue the path after
 * touchdown.
 */
using System;
using System.Threading;
using FSS;

namespace BallFlight
{
/// <summary>
/// Integrates the flight in feet and ft/s and writes the samples in meters. state and the
/// scratch arrays use indices 1..7 and ignore index 0. Indices 1..3 hold forward, vertical and
/// lateral velocity, 4..6 the matching positions, and 7 the air path length.
/// </summary>
internal class BallTrajectory : TrajectoryModelBase
{
    private const double FeetPerMeter = 3.2808399;

    private const double YardsPerMeter = 1.0936100;

    private const double MetersPerFoot = 0.304799999536704;

    private const double MetersPerSecondPerMph = 0.44704;

    private const double MphPerMeterPerSecond = 2.2369362920544025;

    /// <summary>
    /// 2π/60, so 3000 rpm becomes about 314.16 rad/s.
    /// </summary>
    private const double RadiansPerSecondPerRpm = 2.0 * 3.141592653589793 / 60.0;

    private const double RpmPerRadianPerSecond = 60.0 / (2.0 * 3.141592653589793);

    /// <summary>
    /// Gravity in ft/s², used in Derivatives as g/(mass·speed) to turn pound-force terms into
    /// accelerations. GravityImperial holds the same value for the vertical pull and for
    /// DynamicPressure.
    /// </summary>
    private double gravity = 32.174;

    private const double DegreesPerRadian = 57.295779513082323;

    private const double RadiansPerDegree = System.Math.PI / 180.0;

    private const double SquareInchesPerSquareFoot = 12.0 * 12.0;

    /// <summary>
    /// Metric gravity, read only by SimulateRollStep.
    /// </summary>
    private const double GravityMetric = 9.80665000;

    private const double Pi = 3.141592653589793;

    private const double GravityImperial = 32.174;

    /// <summary>
    /// SimulateFlight caps runs at this many samples.
    /// </summary>
    internal const int MaxSamples = 2000;

    private const double ZeroOffset1 = 0.0000000;

    /// <summary>
    /// With gasConstant and temperatureRankine this gives StandardAirDensity by the ideal-gas
    /// relation p/(R·T): 2116.224/(53.34·540) ≈ 0.0735.
    /// </summary>
    private const double SeaLevelPressure = 2116.224;

    /// <summary>
    /// Sample i is stamped i × TimeStep s.
    /// </summary>
    internal const double TimeStep = 0.01;

    private const double ZeroOffset2 = 0.0000000;

    private const double ZeroOffset3 = 0.0000000;

    /// <summary>
    /// Number of state slots. Arrays are allocated with stateSize + 1 elements so that indices 1..7
    /// exist.
    /// </summary>
    private int stateSize = 7;

    /// <summary>
    /// Kinematic viscosity in ft²/s, to match a diameter in feet and a speed in ft/s in
    /// ComputeDragCoefficient.
    /// </summary>
    private double kinematicViscosity = 0.000156;

    private double temperatureRankine = 540.0;

    private double gasConstant = 53.34;

    /// <summary>
    /// Launch inputs read by evaluate. Both Calculate methods assign it before evaluate runs.
    /// </summary>
    private FSS.BallLaunch launch;

    /// <summary>
    /// Converts mass from kilograms to pounds on every read: 0.04592619 kg gives about 0.10125 lb.
    /// </summary>
    private double MassPounds
    {
        get { return base.Properties().Mass * 2.20462; }
    }

    /// <summary>
    /// Frontal area π·d²/4 in square feet. A 0.042672 m diameter is 0.14 ft, which gives about
    /// 0.015394 ft².
    /// </summary>
    private double CrossSectionArea
    {
        get
        {
            double diameterFeet = base.Properties().Diameter * FeetPerMeter;
            return Pi * (diameterFeet * diameterFeet) / 4.0;
        }
    }

    /// <summary>
    /// Solid-sphere moment of inertia 0.4·m·r² in kg·m², since d²/4 equals r². Only the roll
    /// model's spin update reads it.
    /// </summary>
    private double MomentOfInertia
    {
        get { return 0.4 * base.Properties().Mass * base.Properties().Diameter * base.Properties().Diameter / 4.0; }
    }

    private double StandardAirDensity
    {
        get { return SeaLevelPressure / (gasConstant * temperatureRankine); }
    }

    /// <summary>
    /// Next slot that SimulateFlight writes, −1 until a run starts. It is volatile because
    /// CalculateTrajectoryAsync performs the writes on another thread.
    /// </summary>
    private volatile int sampleIndex;

    internal BallTrajectory(AirEnvironment environment, BallProperties properties)
        : base(environment, properties)
    {
        sampleIndex = -1;
    }

    /// <summary>
    /// Scales base.AirDensity() by the kg/m³-to-lb/ft³ factor so it matches the feet and pounds
    /// used in Derivatives and DynamicPressure.
    /// </summary>
    private double AirDensityImperial()
    {
        return base.AirDensity() * 0.062427961;
    }

    /// <summary>
    /// Rotates (x, z) by angle degrees about the vertical and leaves y unchanged. The originals are
    /// cached because x is overwritten before z is computed. With angle 90, x = 1 and z = 0, the
    /// result is x = 0 and z = 1. Callers pass forward, vertical and lateral in that order, so the
    /// forward part sits in the x slot.
    /// </summary>
    private void RotateAboutVertical(double angle, ref double x, ref double y, ref double z)
    {
        double radians = angle * Pi / 180.0;

        double originalX = x;
        double originalZ = z;

        x = originalX * Math.Cos(radians) - originalZ * Math.Sin(radians);
        z = originalX * Math.Sin(radians) + originalZ * Math.Cos(radians);
    }

    /// <summary>
    /// Inputs are a start point in meters, speed in mph, angles in degrees and spin in rpm. It
    /// always returns true. Without bounce, the run stops at the sample cap or once height falls to
    /// stopHeight. With bounce, a touchdown sample and the roll samples are appended. In both cases
    /// samples is finally trimmed to the samples written.
    /// </summary>
    private bool SimulateFlight(double startXMeters, double startYMeters, double startZMeters, double ballSpeedMph, double launchAngle, double azimuth, double spinRpm, double spinAxis, bool includeBounce, ref double carry, ref double total)
    {
        carry = 0.0;
        total = 0.0;
        // The limit is min(sampleCapacity, MaxSamples), so writes never pass the end of samples,
        // which CalculateTrajectory sizes to sampleCapacity.
        int sampleLimit = ((sampleCapacity > MaxSamples) ? MaxSamples : sampleCapacity);
        int sampleCount = 0;
        // Spin below 1 rpm is raised to 1 so that surfaceSpeed and the spin ratio stay above zero.
        // The drag and lift fits take Math.Log of that ratio, which is −Infinity at zero.
        spinRpm = ((spinRpm < 1.0) ? 1.0 : spinRpm);
        double[] state = new double[stateSize + 1];
        double[] previousState = new double[stateSize + 1];
        for (int j = 0; j < state.Length; j++)
        {
            state[j] = (previousState[j] = 0.0);
        }
        double lastTime = 0.0;
        double lastHeight = 0.0;
        double prevTime = 0.0;
        double prevHeight = 0.0;
        double stepTime = 0.0;
        // Wind components come from speed and direction in degrees, scaled by FeetPerMeter. They
        // stay in the launch-aligned frame of the integration, and Derivatives subtracts them from
        // velocity.
        double windX = airEnvironment.WindSpeed() * Math.Cos(airEnvironment.WindDirection() * Pi / 180.0) * FeetPerMeter;
        double windZ = airEnvironment.WindSpeed() * Math.Sin(airEnvironment.WindDirection() * Pi / 180.0) * FeetPerMeter;
        double diameterFeet = base.Properties().Diameter / 2.0 * 2.0 * FeetPerMeter;
        double spinRps = spinRpm / 60.0;
        // Surface speed of the spinning ball in ft/s. A 0.14 ft ball at 3000 rpm gives π·0.14·50 ≈
        // 21.99 ft/s, and Derivatives divides this by air speed to get the spin ratio.
        double surfaceSpeed = Pi * diameterFeet * spinRps;
        double sinAxis = Math.Sin(spinAxis * Pi / 180.0);
        double cosAxis = Math.Cos(spinAxis * Pi / 180.0);
        // Converts mph to ft/s by 88/60, so 100 mph becomes about 146.67 ft/s.
        double speedFps = ballSpeedMph * 88.0 / 60.0;
        // Velocity starts in the vertical plane of the launch direction with no lateral part. The
        // azimuth is applied only when samples are written.
        state[1] = speedFps * Math.Cos(launchAngle * Pi / 180.0);
        state[2] = speedFps * Math.Sin(launchAngle * Pi / 180.0);
        state[3] = 0.0;
        double startX = startXMeters * FeetPerMeter;
        double startY = startYMeters * FeetPerMeter;
        double startZ = startZMeters * FeetPerMeter;
        // Forward travel accumulates in state[4] and lateral travel in state[6]. Samples write
        // state[4] into Z_meters and state[6] into X_meters, so forward motion appears as Z.
        state[4] = startZ;
        state[5] = startY;
        state[6] = startX;
        state[7] = 0.0;
        // Spin decays with air path length as exp(−2·10⁻⁵·s/r), with s taken from state[7]. With r
        // = 0.021336 and s = 600 the exponent is about −0.562, leaving about 57% of the launch
        // spin. At s = 0 the result equals spinRpm.
        double spin = spinRpm * Math.Exp(-2.0 * Math.Pow(10.0, -5.0) * state[7] / (base.Properties().Diameter / 2.0));
        double time = 0.0;
        sampleIndex = 0;
        samples[sampleIndex].Time_seconds = time;
        samples[sampleIndex].X_meters = MetersPerFoot * state[6];
        samples[sampleIndex].Y_meters = MetersPerFoot * state[5];
        samples[sampleIndex].Z_meters = MetersPerFoot * state[4];
        double vx = state[3];
        double vy = state[2];
        double vz = state[1];
        this.RotateAboutVertical(azimuth, ref vz, ref vy, ref vx);
        samples[sampleIndex].Vx_mps = MetersPerFoot * vx;
        samples[sampleIndex].Vy_mps = MetersPerFoot * vy;
        samples[sampleIndex].Vz_mps = MetersPerFoot * vz;
        // The cast to ushort drops the fractional rpm.
        samples[sampleIndex].Spin_revminute = (ushort)spin;
        samples[sampleIndex].Index = sampleIndex;
        sampleIndex++;
        bool landed = false;
        bool running = true;
        // Air density is read once and held constant for the whole flight.
        double airDensity = this.AirDensityImperial();
        while (running)
        {
            // Time is computed from the index rather than summed, so rounding does not accumulate
            // across steps.
            time = (double)sampleIndex * TimeStep;
            // The last two times and heights are rolled forward here, before the step, for the
            // touchdown fit after the loop.
            prevTime = lastTime;
            lastTime = time;
            prevHeight = lastHeight;
            lastHeight = state[5];
            stepTime = time;
            // previousState keeps the state from before this step, so the bounce path can redo the
            // final step with a shorter interval.
            for (int k = 0; k < state.Length; k++)
            {
                previousState[k] = state[k];
            }
            // SpinFactor is passed as the spin-decay time constant, not as a rate.
            this.RungeKuttaStep(this.CrossSectionArea, airDensity, surfaceSpeed, base.Properties().SpinFactor, this.MassPounds, sinAxis, cosAxis, windX, windZ, TimeStep, time, ref state);
            spin = spinRpm * Math.Exp(-2.0 * Math.Pow(10.0, -5.0) * state[7] / (base.Properties().Diameter / 2.0));
            // Only the offset from the start point is rotated, so the azimuth turns the path about
            // the start point rather than the origin.
            double offsetZ = state[4] - startZ;
            double offsetY = state[5] - startY;
            double offsetX = state[6] - startX;
            this.RotateAboutVertical(azimuth, ref offsetZ, ref offsetY, ref offsetX);
            offsetZ += startZ;
            offsetY += startY;
            offsetX += startX;
            samples[sampleIndex].Time_seconds = time;
            samples[sampleIndex].X_meters = MetersPerFoot * offsetX;
            samples[sampleIndex].Y_meters = MetersPerFoot * offsetY;
            samples[sampleIndex].Z_meters = MetersPerFoot * offsetZ;
            vx = state[3];
            vy = state[2];
            vz = state[1];
            this.RotateAboutVertical(azimuth, ref vz, ref vy, ref vx);
            samples[sampleIndex].Vx_mps = MetersPerFoot * vx;
            samples[sampleIndex].Vy_mps = MetersPerFoot * vy;
            samples[sampleIndex].Vz_mps = MetersPerFoot * vz;
            samples[sampleIndex].Index = sampleIndex;
            // Apex is a sample whose vertical velocity is ≤ 0 directly after one that was ≥ 0, and
            // a later match replaces an earlier one. The condition sampleIndex > 1 skips the step
            // right after the start sample.
            if (sampleIndex > 1 && samples[sampleIndex].Vy_mps <= 0.0 && samples[sampleIndex - 1].Vy_mps >= 0.0)
            {
                apex = samples[sampleIndex];
            }
            samples[sampleIndex].Spin_revminute = (ushort)spin;
            FSS.BallPosition ballPosition = samples[sampleIndex];
            // The first sample at or below zero height while descending fixes carry as the
            // horizontal distance from the origin, not from the start point. For example, Z = 200
            // and X = 3 give about 200.02 m. The landed flag stops later samples from changing it.
            if (!landed && ballPosition.Y_meters <= 0.0 && ballPosition.Vy_mps < 0.0)
            {
                carry = System.Math.Sqrt(ballPosition.Z_meters * ballPosition.Z_meters + ballPosition.X_meters * ballPosition.X_meters);
                total = carry;
                landed = true;
                landing = ballPosition;
            }
            sampleIndex++;
            // With bounce the flight runs while the ball is still rising or above ground. Without
            // bounce it runs while height stays above stopHeight. Both stop at the cap.
            if (includeBounce)
            {
                running = (state[2] > 0.0 || state[5] > 0.0) && sampleIndex < sampleLimit;
            }
            else
            {
                running = sampleIndex < sampleLimit && ballPosition.Y_meters > stopHeight;
            }
        }
        // Count of samples written so far; the bounce path replaces it if it runs.
        sampleCount = sampleIndex;
        // The bounce path needs room below sampleLimit for at least the touchdown sample.
        if (includeBounce && sampleIndex < sampleLimit)
        {
            double currentTime = stepTime;
            double currentHeight = state[5];
            // Fits height as a quadratic in time through three (time, height) pairs and solves it
            // for the time offset to zero height. A zero denominator skips this refinement and
            // keeps the last integrated state.
            double denominator = (prevTime - lastTime) * (lastTime * lastTime - currentTime * currentTime) - (lastTime - currentTime) * (prevTime * prevTime - lastTime * lastTime);
            if (denominator != 0.0)
            {
                double linear = ((prevHeight - lastHeight) * (lastTime * lastTime - currentTime * currentTime) - (lastHeight - currentHeight) * (prevTime * prevTime - lastTime * lastTime)) / denominator;
                double quadratic = ((lastHeight - currentHeight) * (prevTime - lastTime) - (prevHeight - lastHeight) * (lastTime - currentTime)) / denominator;
                double constant = state[5] - linear * time - quadratic * time * time;
                time = stepTime;
                double groundStep = -2.0 * constant / (linear - Math.Sqrt(linear * linear - 4.0 * constant * quadratic)) - time;
                // Restores the pre-step state so that the shorter groundStep integrates from the
                // same starting point.
                for (int m = 1; m <= stateSize; m++)
                {
                    state[m] = previousState[m];
                }
                this.RungeKuttaStep(this.CrossSectionArea, airDensity, surfaceSpeed, base.Properties().SpinFactor, this.MassPounds, sinAxis, cosAxis, windX, windZ, groundStep, time, ref state);
            }
            spin = spinRpm * Math.Exp(-2.0 * Math.Pow(10.0, -5.0) * state[7] / (base.Properties().Diameter / 2.0));
            double posZ = state[4];
            double posY = state[5];
            double posX = state[6];
            this.RotateAboutVertical(azimuth, ref posZ, ref posY, ref posX);
            samples[sampleIndex].Time_seconds = time;
            samples[sampleIndex].X_meters = MetersPerFoot * posX;
            samples[sampleIndex].Y_meters = MetersPerFoot * posY;
            samples[sampleIndex].Z_meters = MetersPerFoot * posZ;
            samples[sampleIndex].Spin_revminute = (ushort)spin;
            samples[sampleIndex].Vx_mps = state[3] * MetersPerFoot;
            samples[sampleIndex].Vy_mps = state[2] * MetersPerFoot;
            samples[sampleIndex].Vz_mps = state[1] * MetersPerFoot;
            samples[sampleIndex].Index = sampleIndex;
            sampleIndex++;
            // On the bounce path, carry is set to the forward position state[4] in meters,
            // replacing the value from the landing check.
            carry = MetersPerFoot * state[4];
            // Hand-off values for SimulateBounce. ballModel (99, 1) selects coefficient case 99
            // and spin case 1 in SimulateRollStep. environment is read there as humidity 50,
            // pressure 30 and temperature 72.
            Vector4 position = new Vector4(state[4], state[5], state[6], 0.0) * MetersPerFoot;
            Vector4 velocity = new Vector4(state[1], state[2], state[3], 0.0) * MetersPerSecondPerMph;
            Vector4 spinVector = new Vector4(0.0, 0.0, spin, 0.0) * RadiansPerSecondPerRpm;
            Vector4 ballModel = new Vector4(99.0, 1.0, 0.0, 0.0);
            Vector4 environment = new Vector4(50.0, 30.0, 72.0, 0.0);
            Vector4 wind = new Vector4(0.0, 0.0, 0.0, 0.0);
            // SimulateBounce writes its roll samples into samples starting at index 0 and returns
            // the index after its last one. The loop below copies them, rotated by azimuth, after
            // the flight samples until sampleLimit is reached.
            int bounceSamples = this.SimulateBounce(ref time, ref position, ref velocity, ref spinVector, ref ballModel, ref environment, ref wind, true, sampleLimit, 0);
            int sourceIndex = 0;
            while (sampleIndex < sampleLimit && sourceIndex < bounceSamples)
            {
                posZ = samples[sourceIndex].X_meters;
                posY = samples[sourceIndex].Y_meters;
                posX = samples[sourceIndex].Z_meters;
                this.RotateAboutVertical(azimuth, ref posZ, ref posY, ref posX);
                samples[sampleIndex].Time_seconds = samples[sourceIndex].Time_seconds;
                samples[sampleIndex].X_meters = posX;
                samples[sampleIndex].Y_meters = posY;
                samples[sampleIndex].Z_meters = posZ;
                samples[sampleIndex].Index = sampleIndex;
                sampleIndex++;
                sourceIndex++;
            }
            // Total is the X value of the last written sample.
            total = samples[sampleIndex - 1].X_meters;
            // Carry or total outside 0..500 is reported as 0.
            if (carry < 0.0 || carry > 500.0)
            {
                carry = 0.0;
            }
            if (total < 0.0 || total > 500.0)
            {
                total = 0.0;
            }
            sampleCount = sampleIndex;
        }
        // samples is replaced by an array holding only the written ones, so its length equals the
        // sample count.
        FSS.BallPosition[] result = new FSS.BallPosition[sampleCount];
        for (int n = 0; n < sampleCount; n++)
        {
            result[n] = samples[n];
        }
        samples = result;
        return true;
    }

    /// <summary>
    /// Advances state by one classic fourth-order Runge–Kutta step of size step. Slopes are
    /// evaluated once at t, twice at t + step/2 and once at t + step, then combined as (k1 + 2k2 +
    /// 2k3 + k4)/6. Index 0 is skipped in every loop, the array is updated in place, and six
    /// scratch arrays are allocated per call.
    /// </summary>
    private void RungeKuttaStep(double area, double airDensity, double surfaceSpeed, double spinDecay, double mass, double sinAxis, double cosAxis, double windX, double windZ, double step, double time, ref double[] state)
    {
        double[] k1 = new double[stateSize + 1];
        double[] k2 = new double[stateSize + 1];
        double[] k3 = new double[stateSize + 1];
        double[] k4 = new double[stateSize + 1];
        double[] derivative = new double[stateSize + 1];
        double[] trial = new double[stateSize + 1];
        this.Derivatives(area, airDensity, surfaceSpeed, spinDecay, mass, sinAxis, cosAxis, windX, windZ, time, ref state, ref derivative);
        for (int i = 1; i <= stateSize; i++)
        {
            k1[i] = step * derivative[i];
            trial[i] = state[i] + 0.5 * k1[i];
        }
        this.Derivatives(area, airDensity, surfaceSpeed, spinDecay, mass, sinAxis, cosAxis, windX, windZ, time + 0.5 * step, ref trial, ref derivative);
        for (int i = 1; i <= stateSize; i++)
        {
            k2[i] = step * derivative[i];
            trial[i] = state[i] + 0.5 * k2[i];
        }
        this.Derivatives(area, airDensity, surfaceSpeed, spinDecay, mass, sinAxis, cosAxis, windX, windZ, time + 0.5 * step, ref trial, ref derivative);
        for (int i = 1; i <= stateSize; i++)
        {
            k3[i] = step * derivative[i];
            trial[i] = state[i] + k3[i];
        }
        this.Derivatives(area, airDensity, surfaceSpeed, spinDecay, mass, sinAxis, cosAxis, windX, windZ, time + step, ref trial, ref derivative);
        for (int i = 1; i <= stateSize; i++)
        {
            k4[i] = step * derivative[i];
            state[i] = state[i] + (k1[i] + 2.0 * (k2[i] + k3[i]) + k4[i]) / 6.0;
        }
    }

    /// <summary>
    /// Fills derivative with the rates of the seven state slots. Velocity is taken relative to the
    /// wind on the forward and lateral axes. factor = g/(mass·speed) turns a pound-force term into
    /// an acceleration, and multiplying by a velocity component points it along that component. A
    /// zero air-relative speed divides by zero and yields Infinity or NaN.
    /// </summary>
    private void Derivatives(double area, double airDensity, double surfaceSpeed, double spinDecay, double mass, double sinAxis, double cosAxis, double windX, double windZ, double time, ref double[] state, ref double[] derivative)
    {
        double vx = state[1] - windX;
        double vy = state[2];
        double vz = state[3] - windZ;
        double speed = System.Math.Sqrt(vx * vx + vy * vy + vz * vz);
        double factor = this.gravity / (mass * speed);

        // The spin ratio is the surface speed decayed by exp(−t/spinDecay), divided by air speed.
        // With spinDecay 20 and t = 5 the decay factor is about 0.779.
        double spinRatio = surfaceSpeed * System.Math.Exp(-time / spinDecay) / speed;
        double pressure = this.DynamicPressure(airDensity, speed);
        // axialTerm is applied against the relative velocity in all three rates. crossTerm acts
        // across it, split between the forward, vertical and lateral rates by the spin-axis sine
        // and cosine.
        double axialTerm = this.ComputeLiftCoefficient(spinRatio) * pressure * area;

        double crossTerm = this.ComputeDragCoefficient(spinRatio, speed) * pressure * area;

        derivative[1] = factor * (0.0 - axialTerm * vx + crossTerm * (vz * sinAxis - vy * cosAxis));

        derivative[2] = 0.0 - GravityImperial - factor * (axialTerm * vy - crossTerm * vx * cosAxis);

        derivative[3] = factor * (0.0 - axialTerm * vz - crossTerm * vx * sinAxis);
        // Position rates use the ground-frame velocities, not the wind-relative ones.
        derivative[4] = state[1];
        derivative[5] = state[2];
        derivative[6] = state[3];
        // The path-length rate is the air-relative speed, so state[7] grows with distance through
        // the air rather than over the ground.
        derivative[7] = speed;
    }

    /// <summary>
    /// Computes a rebound from the ground, then calls SimulateRollStep at TimeStep intervals until
    /// height drops below zero, time reaches 20 s or index reaches maxSamples. It then recurses for
    /// the next bounce from the index reached, and returns only once index has reached maxSamples.
    /// </summary>
    private int SimulateBounce(ref double time, ref Vector4 position, ref Vector4 velocity, ref Vector4 spin, ref Vector4 ballModel, ref Vector4 environment, ref Vector4 wind, bool useImpactAngle, int maxSamples, int startIndex = 0)
    {
        double step = TimeStep;
        double frictionAngle = 0.0;
        double restitution = 0.0;

        // Only the velocity.Get(1) part is kept, reversed and halved. A value of −20 becomes 10.
        Vector4 reboundVelocity = new Vector4(0.0, (0.0 - velocity.Get(1)) * 0.5, 0.0, 0.0);
        Vector4 surfaceVelocity = new Vector4(0.0, 0.0, 0.0, 0.0);

        velocity = reboundVelocity + surfaceVelocity;

        if (useImpactAngle)
        {
            velocity = reboundVelocity + surfaceVelocity;
            // With useImpactAngle, both the friction angle and the restitution vary with the
            // rebound speed. Otherwise the friction angle is fixed and only the restitution
            // varies.
            frictionAngle = (26.7 + 0.3 * (velocity.Length * Math.Cos(Math.Atan(velocity.Get(1) / surfaceVelocity.Length)) - 75.0)) * RadiansPerDegree;
            restitution = 0.24 - 0.003 * (velocity.Length * Math.Sin(Math.Atan(velocity.Get(1) / surfaceVelocity.Length)) - 54.5);
        }
        else
        {
            frictionAngle = 0.3839724354387525;
            restitution = 0.24 - 0.003 * (velocity.Length * Math.Sin(Math.Atan(velocity.Get(1) / surfaceVelocity.Length)) - 54.5);
        }

        // Heading in the horizontal plane, from the ratio of velocity parts 2 and 0.
        double heading = Math.Atan(velocity.Get(2) / velocity.Get(0));

        // tiltMatrix rotates about the third axis by frictionAngle and headingMatrix about the
        // vertical by heading. Their inverses take velocity into the local impact frame.
        Matrix4 tiltMatrix = new Matrix4(new Vector4(Math.Cos(frictionAngle), Math.Sin(frictionAngle), 0.0, 0.0), new Vector4(0.0 - Math.Sin(frictionAngle), Math.Cos(frictionAngle), 0.0, 0.0), new Vector4(0.0, 0.0, 1.0, 0.0), null);

        Matrix4 headingMatrix = new Matrix4(new Vector4(Math.Cos(heading), 0.0, Math.Sin(heading), 0.0), new Vector4(0.0, 1.0, 0.0, 0.0), new Vector4(0.0 - Math.Sin(heading), 0.0, Math.Cos(heading), 0.0), null);

        Matrix4 tiltInverse = tiltMatrix.Inverse();
        Matrix4 headingInverse = headingMatrix.Inverse();

        Vector4 localVelocity = tiltInverse * headingInverse * velocity;
        // Local rebound: the tangential part becomes 5/7 of the incoming value minus 2/7·r·ω,
        // using spin part 2, and the normal part is reversed and scaled by restitution.
        Vector4 reboundLocal = new Vector4((0.0 - 0.2857142857142857) * (base.Properties().Diameter / 2.0) * spin.Get(2) + 0.7142857142857143 * localVelocity.Get(0), (0.0 - restitution) * localVelocity.Get(1), 0.0, 0.0);

        Matrix4 toWorld = headingMatrix * tiltMatrix;

        velocity = toWorld * reboundLocal;

        // Spin is set to −v/r about the third axis, the rolling rate that matches the new
        // tangential speed, and is then turned back to world axes.
        Vector4 localSpin = new Vector4(0.0, 0.0, (0.0 - velocity.Get(0)) / (base.Properties().Diameter / 2.0), 0.0);

        spin = toWorld * localSpin;

        // Height is set to zero so that the roll loop starts on the ground.
        position.Set(1, 0.0);
        int index = startIndex;
        while (position.Get(1) >= 0.0 && time < 20.0 && index < maxSamples)
        {
            this.SimulateRollStep(ref time, ref position, ref velocity, ref spin, index, ref ballModel, ref environment, ref wind, useImpactAngle);

            time = time + step;
            index = index + 1;
        }
        if (index >= maxSamples)
        {
            return index;
        }

        return this.SimulateBounce(ref time, ref position, ref velocity, ref spin, ref ballModel, ref environment, ref wind, useImpactAngle, maxSamples, index);
    }

    /// <summary>
    /// Advances the ball by one 0.005 s step of air-driven motion and writes the result to samples
    /// at index. The caller advances its time by TimeStep after each call.
    /// </summary>
    private void SimulateRollStep(ref double time, ref Vector4 position, ref Vector4 velocity, ref Vector4 spin, int index, ref Vector4 ballModel, ref Vector4 environment, ref Vector4 wind, bool useImpactAngle)
    {
        Vector4 gravityVector = new Vector4(0.0, -GravityMetric, 0.0, 0.0);
        double humidity = environment.Get(0);
        double pressure = environment.Get(1);
        double temperature = environment.Get(2);

        double step = 0.005;
        // Air density comes from the humidity, pressure and temperature parts of environment, and
        // viscosity from temperature. Both are then converted to metric; for example,
        // 0.00231·14.594/0.3048³ ≈ 1.19 kg/m³.
        double airDensity = 0.00231 + (0.144 - 0.0002 * (temperature - 50.0)) * (pressure - 30.12) / 1800.0 - step * (temperature - 75.0) / 1000.0 - (0.01 + 0.0005 * (temperature - 50.0) * (humidity - 45.0)) / 90000.0;
        double viscosity = 232.9 * Math.Pow(temperature + 459.9, 1.5) / (temperature + 675.9) * Math.Pow(10.0, -10.0) / airDensity * Math.Pow(0.3048, 2.0);
        airDensity = airDensity * 14.594 / Math.Pow(0.3048, 3.0);

        Vector4 relativeVelocity = velocity + wind;
        double speed = relativeVelocity.Length;
        double reynolds = 2.0 * speed * (base.Properties().Diameter / 2.0) / viscosity;
        double spinRatio = spin.Length * (base.Properties().Diameter / 2.0) / speed;
        double dragCoefficient = 0.0;
        double liftCoefficient = 0.0;

        // Part 0 of ballModel picks the coefficient set. Any value other than 2, 4 or 99 leaves
        // both coefficients at zero, so only gravity acts.
        switch ((int)ballModel.Get(0))
        {
            case 2:
                {
                    double baseDrag = 0.24;
                    double dragSlope = 0.18;
                    double dragWave = 0.06;
                    double liftScale = 0.54;
                    dragCoefficient = baseDrag + dragSlope * spinRatio + dragWave * Math.Sin(Pi * (reynolds - 90000.0) / 200000.0);
                    liftCoefficient = liftScale * Math.Pow(spinRatio, 0.4);
                    break;
                }
            case 4:
                dragCoefficient = 0.171 + 0.62 * spinRatio;
                liftCoefficient = 0.083 + 0.885 * spinRatio;
                break;
            case 99:
                dragCoefficient = 0.2885 + 0.2402 * spinRatio;
                liftCoefficient = 0.2524 + 0.1959 * spinRatio;
                break;
        }

        Vector4 direction = relativeVelocity.Normalized;
        Vector4 spinAxis = spin.Normalized;
        // Lift points along spin axis × direction of travel and drag against the direction. Each
        // force is ½ρv²·πr² times its coefficient.
        Vector4 liftDirection = spinAxis.Cross(direction);
        double speedSquared = relativeVelocity.Dot(relativeVelocity);

        Vector4 liftForce = liftDirection * liftCoefficient * 0.5 * airDensity * speedSquared * Pi * Math.Pow(base.Properties().Diameter / 2.0, 2.0);
        Vector4 dragForce = direction * (-1.0) * dragCoefficient * 0.5 * airDensity * speedSquared * Pi * Math.Pow(base.Properties().Diameter / 2.0, 2.0);
        Vector4 liftAcceleration = liftForce / base.Properties().Mass;
        Vector4 dragAcceleration = dragForce / base.Properties().Mass + gravityVector;
        Vector4 acceleration = liftAcceleration + dragAcceleration;
        // Velocity is updated first, and the displacement then uses the new velocity plus ½·a·dt².
        // The third displacement part is negated before it is added to position.
        Vector4 velocityChange = step * acceleration;
        velocity = velocity + velocityChange;
        Vector4 travel = step * velocity;
        Vector4 accelerationTravel = acceleration * 0.5 * Math.Pow(step, 2.0);
        Vector4 displacement = travel + accelerationTravel;
        displacement.Set(2, 0.0 - displacement.Get(2));
        position = position + displacement;
        double spinChange = 0.0;
        Vector4 currentRelative;
        // Part 1 of ballModel picks the spin update. Case 1 changes spin along its axis, scaled by
        // MomentOfInertia; case 2 multiplies it by exp(−0.00002·S); any other value leaves spin
        // unchanged.
        switch ((int)ballModel.Get(1))
        {
            case 1:
                currentRelative = velocity + wind;

                spinChange = -0.0125 * spinRatio * 0.5 * airDensity * currentRelative.Dot(currentRelative) * Pi * Math.Pow(base.Properties().Diameter / 2.0, 2.0) * 2.0 * (base.Properties().Diameter / 2.0) / this.MomentOfInertia;

                spin = spin + spinChange * step * spinAxis;
                break;
            case 2:
                spinChange = 0.000020 * spinRatio;
                spin = spin * Math.Exp(-spinChange);
                break;
        }

        samples[index].Time_seconds = time;
        samples[index].X_meters = YardsPerMeter * position.Get(0);
        samples[index].Y_meters = YardsPerMeter * position.Get(1);
        samples[index].Z_meters = YardsPerMeter * position.Get(2);
        samples[index].Vx_mps = MetersPerSecondPerMph * velocity.Get(0);
        samples[index].Vy_mps = MetersPerSecondPerMph * velocity.Get(1);
        samples[index].Vz_mps = MetersPerSecondPerMph * velocity.Get(2);
        samples[index].Index = index;
    }

    /// <summary>
    /// q = ½ρv²/g; dividing by g puts a density in lb/ft³ into force units. A density of 0.0765 at
    /// 146.67 ft/s gives about 25.6.
    /// </summary>
    private double DynamicPressure(double density, double speed)
    {
        return (0.5 * density * speed * speed) / GravityImperial;
    }

    private double DecayedSpinRatio(double distance, double surfaceSpeed, double speed)
    {
        return surfaceSpeed * Math.Exp(-0.5 * Math.Pow(10.0, -5.0) * distance / (base.Properties().Diameter / 2.0)) * (base.Properties().Diameter / 2.0) / speed;
    }

    /// <summary>
    /// The log is taken of d·v/ν·10⁻⁵ with d in feet. For d = 0.14, v = 146.67 and ν = 0.000156
    /// this is about 1.316, whose log squared is about 0.0755. The spin ratio must be above zero
    /// for Math.Log to stay finite.
    /// </summary>
    protected override double ComputeDragCoefficient(double spinRatio, double speed)
    {
        double logReynoldsSquared = Math.Pow(Math.Log(base.Properties().Diameter / 2.0 * 2.0 * FeetPerMeter * speed / kinematicViscosity * Math.Pow(10.0, -5.0)), 2.0);
        return (base.Properties().DragConstant - base.Properties().DragReynoldsCoefficient * logReynoldsSquared + base.Properties().DragPowerCoefficient * Math.Pow(spinRatio, base.Properties().DragPowerExponent) + base.Properties().DragLogCoefficient * Math.Log(spinRatio)) * base.Properties().DragScale;
    }

    /// <summary>
    /// S·ln S tends to zero as S shrinks, but at exactly S = 0 the product is NaN. SimulateFlight's
    /// 1 rpm floor keeps S above zero.
    /// </summary>
    protected override double ComputeLiftCoefficient(double spinRatio)
    {
        return base.Properties().LiftScale * (base.Properties().LiftBase - base.Properties().LiftLogCoefficient * spinRatio * Math.Log(spinRatio) + base.Properties().LiftQuadraticCoefficient * spinRatio * spinRatio);
    }

    /// <summary>
    /// Combines back and side spin into one rate and an axis tilt in degrees: 3000 and 500 rpm give
    /// about 3041 rpm and −9.46°. The flight starts at the origin, without bounce.
    /// </summary>
    private void evaluate()
    {
        double spinRpm = Math.Sqrt(Math.Pow(launch.BackSpinRPM, 2.0) + Math.Pow(launch.SideSpinRPM, 2.0));

        double spinAxis = (0.0 - Math.Atan2(launch.SideSpinRPM, launch.BackSpinRPM)) * DegreesPerRadian;

        double totalDistance = 0.0;

        double carryDistance = 0.0;

        SimulateFlight(0.0, 0.0, 0.0, launch.BallSpeedMPH, launch.LaunchAngleDeg, launch.AzimuthDeg, spinRpm, spinAxis, false, ref carryDistance, ref totalDistance);
    }

    /// <summary>
    /// Runs synchronously. It returns samples after evaluate has replaced it, so the caller gets the
    /// trimmed array. maxSamples must be at least 2, because the first loop pass writes index 1
    /// before the cap is checked.
    /// </summary>
    internal override FSS.BallPosition[] CalculateTrajectory(FSS.BallLaunch ballLaunch, int maxSamples, double minHeight)
    {
        stopHeight = minHeight;
        sampleCapacity = maxSamples;
        launch = ballLaunch;
        // Each slot gets a new BallPosition before SimulateFlight writes fields into it.
        samples = new FSS.BallPosition[maxSamples];
        for (int i = 0; i < sampleCapacity; i++)
        {
            samples[i] = new FSS.BallPosition();
        }
        this.evaluate();
        return samples;
    }

    /// <summary>
    /// Returns at once. samples is replaced by the trimmed array only when the thread finishes. The
    /// thread is not a background thread, so it keeps the process alive until it ends.
    /// </summary>
    public void CalculateTrajectoryAsync(FSS.BallLaunch ballLaunch, int maxSamples, double minHeight)
    {
        stopHeight = minHeight;
        sampleCapacity = maxSamples;
        launch = ballLaunch;
        samples = new FSS.BallPosition[maxSamples];
        for (int i = 0; i < sampleCapacity; i++)
        {
            samples[i] = new FSS.BallPosition();
        }
        // evaluate runs on the new thread and reads the fields set above, so they must be assigned
        // before Start.
        Thread thread = new Thread(new ThreadStart(evaluate));
        thread.Name = Strings.StringTable.GetString60();
        thread.Start();
    }
}
}
