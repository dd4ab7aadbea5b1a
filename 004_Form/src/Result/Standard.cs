/*
 * Serializable state with Show and Find flags plus Center and Degree vectors; Clone gives the copy
 * its own vector objects.
 */
using System.Runtime.Serialization;

namespace Result
{
    [DataContract]
    public class Standard
    {
        [DataMember(Name = "Show", Order = 1)]
        public bool Show { get; set; }
        [DataMember(Name = "Find", Order = 2)]
        public bool Find { get; set; }

        [DataMember(Name = "Center", Order = 11)]
        public Coordinate.Vector Center { get; set; }
        [DataMember(Name = "Degree", Order = 12)]
        public Coordinate.Vector Degree { get; set; }

        public Standard()
        {
            // A new instance starts shown but not found.
            Show = true;
            Find = false;

            Center = new Coordinate.Vector();
            Degree = new Coordinate.Vector();
        }

        public Standard Clone()
        {
            Standard ret = (Standard)this.MemberwiseClone();

            // A null vector on this object is replaced before cloning, so the copy always gets a
            // non-null vector.
            if (Center == null)
                Center = new Coordinate.Vector();
            ret.Center = Center.Clone();

            if (Degree == null)
                Degree = new Coordinate.Vector();
            ret.Degree = Degree.Clone();

            return ret;
        }
    }
}
