using System;


namespace Projection.WrapperIndirection
{
    /// <summary>
    /// Three float coordinates; a new vector starts at (0, 0, 0).
    /// </summary>
    public class Vector
    {
        public float X { set; get; }
        public float Y { set; get; }
        public float Z { set; get; }

        public Vector Clone()
        {
            return new Vector { X = X, Y = Y, Z = Z };
        }
    }
}
