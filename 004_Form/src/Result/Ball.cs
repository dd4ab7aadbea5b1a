/*
 * Serializable ball state: a validity flag plus Location and Degree vectors, written in member
 * Order 1, 11 and 12. Clone gives a copy whose vectors are new objects, so changing one ball's
 * vectors leaves the other's alone.
 */
using System.Runtime.Serialization;

namespace Result
{
    [DataContract]
    public class Ball
    {
        [DataMember(Name = "Valid", Order = 1)]
        public bool Valid { get; set; }

        [DataMember(Name = "Location", Order = 11)]
        public Coordinate.Vector Location { get; set; }

        [DataMember(Name = "Degree", Order = 12)]
        public Coordinate.Vector Degree { get; set; }
        

        public Ball()
        {
            Valid = true;

            Location = new Coordinate.Vector();
            Degree = new Coordinate.Vector();
        }

        public Ball Clone()
        {
            // MemberwiseClone copies Valid but shares the vectors, so each vector is replaced
            // below; a null one is first replaced on this object.
            Ball ret = (Ball)this.MemberwiseClone();

            if (Location == null)
                Location = new Coordinate.Vector();
            ret.Location = Location.Clone();

            if (Degree == null)
                Degree = new Coordinate.Vector();
            ret.Degree = Degree.Clone();

            return ret;
        }
    }
}
