/*
 * Serializable placement settings: a visibility flag plus driver and iron positions and an iron
 * scale, with a copy that shares no vectors with its source.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using Coordinate;

namespace Parameter
{
    [DataContract]
    public class Arrangement
    {
        [DataMember(Name = "Show", Order = 1)]
        public bool Show { get; set; }

        [DataMember(Name = "Driver", Order = 11)]
        public Vector Driver { get; set; }
        [DataMember(Name = "Iron", Order = 12)]
        public Vector Iron { get; set; }
        [DataMember(Name = "IronScale", Order = 13)]
        public Vector IronScale { get; set; }

        public Arrangement()
        {
            Show = true;
            Driver = new Vector();
            Iron = new Vector();
            // IronScale starts at -1 on every axis, unlike the zeroed positions.
            IronScale = new Vector() {
                X = -1,
                Y = -1,
                Z = -1,
            };
        }
        /// <summary>
        /// Each vector is cloned so the copy shares none with the source. A null vector is first
        /// replaced with a zero vector on this instance as well, so the source changes too. A null
        /// IronScale becomes zeros, not the constructor's -1.
        /// </summary>
        public Arrangement Clone()
        {
            Arrangement result = (Arrangement)this.MemberwiseClone();
            if (Driver == null) {
                Driver = new Vector();
            }
            result.Driver = Driver.Clone();
            if (Iron == null) {
                Iron = new Vector();
            }
            result.Iron = Iron.Clone();
            if (IronScale == null) {
                IronScale = new Vector();
            }
            result.IronScale = IronScale.Clone();
            return result;
        }
    }
}
