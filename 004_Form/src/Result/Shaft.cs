/*
 * Serializable shaft state, a validity flag and a Coordinate.Line; Clone copies the line through
 * its own Clone, first replacing a null line on this object with a new one, so the copy never
 * shares it or holds null.
 */
using System.Runtime.Serialization;

namespace Result
{
    [DataContract]
    public class Shaft
    {
        [DataMember(Name = "Valid", Order = 1)]
        public bool Valid { get; set; }

        [DataMember(Name = "Line", Order = 11)]
        public Coordinate.Line Line { get; set; }
        

        public Shaft()
        {
            Valid = true;

            Line = new Coordinate.Line();
        }

        public Shaft Clone()
        {
            Shaft ret = (Shaft)this.MemberwiseClone();

            if (Line == null)
                Line = new Coordinate.Line();
            ret.Line = Line.Clone();

            return ret;
        }
    }
}
