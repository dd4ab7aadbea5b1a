/*
 * Serializable club face state with a validity flag, a location and two angle vectors; Clone
 * returns a copy with its own vector objects.
 */
using System.Runtime.Serialization;

namespace Result
{
    [DataContract]
    public class Face
    {
        [DataMember(Name = "Valid", Order = 1)]
        public bool Valid { get; set; }

        [DataMember(Name = "Location", Order = 11)]
        public Coordinate.Vector Location { get; set; }

        /// <summary>
        /// OriginDegree is what is stored under the JSON name Degree; the Degree property below has
        /// no DataMember, so it is never written or read, and since the serializer skips
        /// constructors it is null after reading until Clone or a caller sets it.
        /// </summary>
        [DataMember(Name = "Degree", Order = 21)]
        public Coordinate.Vector OriginDegree { get; set; }
        public Coordinate.Vector Degree { get; set; }
        

        public Face()
        {
            Valid = true;

            Location = new Coordinate.Vector();
            OriginDegree = new Coordinate.Vector();
            Degree = new Coordinate.Vector();
        }

        public Face Clone()
        {
            // A null vector is replaced on this object before cloning, so the copy never holds
            // null.
            Face ret = (Face)this.MemberwiseClone();

            if (Location == null)
                Location = new Coordinate.Vector();
            ret.Location = Location.Clone();

            if (OriginDegree == null)
                OriginDegree = new Coordinate.Vector();
            ret.OriginDegree = OriginDegree.Clone();

            if (Degree == null)
                Degree = new Coordinate.Vector();
            ret.Degree = Degree.Clone();

            return ret;
        }
    }
}
