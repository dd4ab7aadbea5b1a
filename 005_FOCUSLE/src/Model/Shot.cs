/*
 * Holds one shot's result: measurements keyed by category, a trajectory, and a stance flag that
 * defaults to right-handed. The constructor starts with empty collections.
 */
using Projection.WrapperIndirection.Measurement;
using Projection.WrapperIndirection.Result;
using System.Collections.Generic;

namespace FOCUSLE.Model
{
    public class Shot
    {
        public Dictionary<EnumCategory, Quantity> Measurements;
        public Trajectory Trajectory;
        public bool RightStance = true;
        public Shot()
        {
            Measurements = new Dictionary<EnumCategory, Quantity>();
            Trajectory = new Trajectory();
            RightStance = true;
        }
    }
}
