/*
 * A named serialized measurement: a float value, Coefficient, Digits, Unit and Format strings and
 * a Valid flag, with EnumCategory numbering measurement kinds.
 */
using System.Runtime.Serialization;

namespace Result
{
    [DataContract]
    public class Measurement
    {
        public enum EnumCategory
        {
            /// <summary>
            /// Invalid is 0, the value an unset EnumCategory holds; the first group uses 1 to 5 and
            /// the second starts at 201.
            /// </summary>
            Invalid = 0,

            BallSpeed = 1,
            LaunchAngle = 2,
            SideAngle = 3,
            BackSpin = 4,
            SideSpin = 5,

            Carry = 201,
            Run = 202,
            TotalDistance = 203
        }

        [DataMember(Name = "Name", Order = 1)]
        public string Name { get; set; }

        [DataMember(Name = "Valid", Order = 2)]
        public bool Valid { get; set; }

        [DataMember(Name = "Numeric", Order = 3)]
        public float Numeric { get; set; }

        [DataMember(Name = "Coefficient", Order = 4)]
        public float Coefficient { get; set; }

        [DataMember(Name = "Digits", Order = 5)]
        public float Digits { get; set; }

        [DataMember(Name = "Unit", Order = 6)]
        public string Unit { get; set; }

        [DataMember(Name = "Format", Order = 7)]
        public string Format { get; set; }

        public Measurement()
        {
            Name = "";
            Valid = true;

            Numeric = 0.0f;
            // Coefficient and Digits start at 1 rather than 0; Name, Unit and Format start empty,
            // not null.
            Coefficient = 1.0f;
            Digits = 1.0f;

            Unit = "";
            Format = "";
        }

        public virtual Measurement Clone()
        {
            // A memberwise copy is complete here, as every member is a value type or an immutable
            // string.
            return (Measurement)MemberwiseClone();
        }
    }
}
