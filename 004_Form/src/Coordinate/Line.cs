using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Coordinate
{
    [DataContract]
    public class Line
    {
        [DataMember(Name = "Start", Order = 2)]
        public Vector Start { get; set; }
        [DataMember(Name = "End", Order = 3)]
        public Vector End { get; set; }

        public Line()
        {
            Start = new Vector();
            End = new Vector();
        }

        /// <summary>
        /// The copy gets its own Start and End, so changing a coordinate on it leaves the source
        /// line unchanged.
        /// </summary>
        public virtual Line Clone()
        {
            Line result = (Line)this.MemberwiseClone();
            result.Start = Start.Clone();
            result.End = End.Clone();
            return result;
        }
    }
}
