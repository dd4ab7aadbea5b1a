/*
 * A mutable position of three floats; Shot uses it for BallStart, BallPeak and its trajectory and
 * roll entries.
 */
namespace Zenlanix.Coordinate
{
    //位置座標クラス
    public class Point
    {
        /// <summary>
        /// X座標
        /// </summary>
        public float X { get; set; }
        /// <summary>
        /// Y座標
        /// </summary>
        public float Y { get; set; }
        /// <summary>
        /// Z座標
        /// </summary>
        public float Z { get; set; }

        public Point()
        {
        }

        public Point(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        //複製
        public Point Clone()
        {
            // With only float fields, this copy is as independent as DeepCopy.
            return (Point)MemberwiseClone();
        }

        //Deep複製
        public Point DeepCopy()
        {
           return new Point(X, Y, Z);
        }
    }
}
