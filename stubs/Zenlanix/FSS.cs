// Stand-in for the launch monitor SDK's flight model base types (namespace FSS) that
// 006_BallFlight builds on: only the members 006 calls, doing the work its use implies.
using System;
using BallFlight;

namespace FSS
{
    internal enum BallType
    {
        ConsumerGradeGolfball,
        RangeShortFlightGolfball,
        SoccerBall3,
        SoccerBall4,
        SoccerBall5
    }

    /// <summary>
    /// Wind speed in m/s, wind direction in degrees and air density in kg/m³.
    /// </summary>
    internal class AirEnvironment
    {
        private readonly double windSpeed;

        private readonly double windDirection;

        internal readonly double AirDensity;

        internal AirEnvironment(double windSpeed, double windDirection, double airDensity)
        {
            this.windSpeed = windSpeed;
            this.windDirection = windDirection;
            AirDensity = airDensity;
        }

        internal double WindSpeed() { return windSpeed; }

        internal double WindDirection() { return windDirection; }
    }

    /// <summary>
    /// Launch as measured: speed in mph, angles in degrees, spins in rpm.
    /// </summary>
    public class BallLaunch
    {
        public double BallSpeedMPH;
        public double LaunchAngleDeg;
        public double AzimuthDeg;
        public double BackSpinRPM;
        public double SideSpinRPM;
    }

    /// <summary>
    /// One sample of the flight: X lateral, Y height, Z forward, in meters and m/s.
    /// </summary>
    public class BallPosition
    {
        public double Time_seconds;
        public double X_meters;
        public double Y_meters;
        public double Z_meters;
        public double Vx_mps;
        public double Vy_mps;
        public double Vz_mps;
        public ushort Spin_revminute;
        public int Index;
    }

    /// <summary>
    /// A flight model: samples holds the flight's samples, apex and landing two of them,
    /// sampleCapacity is the sample limit and stopHeight the height at which the run stops.
    /// </summary>
    internal abstract class TrajectoryModelBase
    {
        protected AirEnvironment airEnvironment;
        protected BallPosition[] samples;
        protected BallPosition apex;
        protected BallPosition landing;
        protected int sampleCapacity;
        protected double stopHeight;

        private readonly BallProperties properties;

        protected TrajectoryModelBase(AirEnvironment environment, BallProperties properties)
        {
            airEnvironment = environment;
            this.properties = properties;
        }

        protected BallProperties Properties() { return properties; }

        /// <summary>
        /// Air density in kg/m³.
        /// </summary>
        protected double AirDensity() { return airEnvironment.AirDensity; }

        protected abstract double ComputeDragCoefficient(double spinRatio, double speed);

        protected abstract double ComputeLiftCoefficient(double spinRatio);

        internal abstract BallPosition[] CalculateTrajectory(BallLaunch ballLaunch, int maxSamples, double minHeight);
    }

    /// <summary>
    /// A 4-component vector; the flight code uses the first three and leaves the fourth at 0.
    /// </summary>
    internal class Vector4
    {
        private readonly double[] v;

        internal Vector4(double x, double y, double z, double w) { v = new double[] { x, y, z, w }; }

        internal double Get(int i) { return v[i]; }

        internal void Set(int i, double value) { v[i] = value; }

        internal double Length { get { return Math.Sqrt(Dot(this)); } }

        internal Vector4 Normalized { get { return this / Length; } }

        internal double Dot(Vector4 o) { return v[0] * o.v[0] + v[1] * o.v[1] + v[2] * o.v[2] + v[3] * o.v[3]; }

        internal Vector4 Cross(Vector4 o)
        {
            return new Vector4(v[1] * o.v[2] - v[2] * o.v[1], v[2] * o.v[0] - v[0] * o.v[2], v[0] * o.v[1] - v[1] * o.v[0], 0.0);
        }

        public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.v[0] + b.v[0], a.v[1] + b.v[1], a.v[2] + b.v[2], a.v[3] + b.v[3]); }

        public static Vector4 operator *(Vector4 a, double s) { return new Vector4(a.v[0] * s, a.v[1] * s, a.v[2] * s, a.v[3] * s); }

        public static Vector4 operator *(double s, Vector4 a) { return a * s; }

        public static Vector4 operator /(Vector4 a, double s) { return a * (1.0 / s); }
    }

    /// <summary>
    /// A 4×4 matrix given by its rows; a null row is (0, 0, 0, 1).
    /// </summary>
    internal class Matrix4
    {
        private readonly double[,] m = new double[4, 4];

        private Matrix4() { }

        internal Matrix4(Vector4 r0, Vector4 r1, Vector4 r2, Vector4 r3)
        {
            Vector4[] rows = { r0, r1, r2, r3 ?? new Vector4(0.0, 0.0, 0.0, 1.0) };
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    m[i, j] = rows[i].Get(j);
        }

        /// <summary>
        /// The inverse, by Gauss-Jordan elimination with partial pivoting.
        /// </summary>
        internal Matrix4 Inverse()
        {
            double[,] w = (double[,])m.Clone();
            Matrix4 inverse = new Matrix4();
            for (int i = 0; i < 4; i++) inverse.m[i, i] = 1.0;
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++)
                    if (Math.Abs(w[r, c]) > Math.Abs(w[p, c])) p = r;
                for (int j = 0; j < 4; j++)
                {
                    (w[c, j], w[p, j]) = (w[p, j], w[c, j]);
                    (inverse.m[c, j], inverse.m[p, j]) = (inverse.m[p, j], inverse.m[c, j]);
                }
                double d = w[c, c];
                for (int j = 0; j < 4; j++) { w[c, j] /= d; inverse.m[c, j] /= d; }
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    double f = w[r, c];
                    for (int j = 0; j < 4; j++) { w[r, j] -= f * w[c, j]; inverse.m[r, j] -= f * inverse.m[c, j]; }
                }
            }
            return inverse;
        }

        public static Matrix4 operator *(Matrix4 a, Matrix4 b)
        {
            Matrix4 r = new Matrix4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r.m[i, j] += a.m[i, k] * b.m[k, j];
            return r;
        }

        public static Vector4 operator *(Matrix4 a, Vector4 v)
        {
            double[] r = new double[4];
            for (int i = 0; i < 4; i++)
                for (int k = 0; k < 4; k++)
                    r[i] += a.m[i, k] * v.Get(k);
            return new Vector4(r[0], r[1], r[2], r[3]);
        }
    }
}
