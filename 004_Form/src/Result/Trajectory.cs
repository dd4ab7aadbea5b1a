/*
 * Serialized list of balls, each paired with a double key, kept in list order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Result
{
    [DataContract]
    public class Trajectory
    {
        [DataMember(Name = "Balls", Order = 1)]
        public List<KeyValuePair<double, Result.Ball>> Balls { get; set; }

        public Trajectory()
        {
            Balls = new List<KeyValuePair<double, Result.Ball>>();
        }

        public Trajectory Clone()
        {
            Trajectory ret = (Trajectory)this.MemberwiseClone();

            if (Balls == null)
                Balls = new List<KeyValuePair<double, Result.Ball>>();
            // The new list copies the pairs, but Ball is a class, so both objects share the same
            // Ball instances; adding or removing pairs stays separate.
            ret.Balls = new List<KeyValuePair<double, Result.Ball>>(Balls);

            return ret;
        }
    }
}
