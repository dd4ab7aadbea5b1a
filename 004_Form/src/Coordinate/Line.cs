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
        /// The copy refers to the same Start and End objects, so changing a coordinate on it also
        /// changes the source line.
        /// </summary>
        public virtual Line Clone()
        {
            Line result = (Line)this.MemberwiseClone();
            result.Start = Start;
            result.End = End;
            return result;
        }
    }
}
