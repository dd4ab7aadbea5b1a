/*
 * Plain three-component coordinate of doubles, serialized as X, Y and Z and zeroed on
 * construction.
 */
using System;
using System.Runtime.Serialization;

namespace Coordinate
{
    [DataContract]
    public class Vector
    {
        [DataMember(Name = "X", Order = 11)]
        public Double X { get; set; }
        [DataMember(Name = "Y", Order = 12)]
        public Double Y { get; set; }
        [DataMember(Name = "Z", Order = 13)]
        public Double Z { get; set; }

        public Vector()
        {
            X = 0.0;
            Y = 0.0;
            Z = 0.0;
        }
        /// <summary>
        /// MemberwiseClone is enough here because all three fields are value types, so the copy is
        /// fully independent.
        /// </summary>
        public Vector Clone()
        {
            return (Vector)this.MemberwiseClone();
        }
    }
}
