/*
 * Two serialized flags, Standard and Shot, both false when constructed; Clone is a memberwise
 * copy, which is complete since both are bools.
 */
using System.Runtime.Serialization;

namespace Result
{
    [DataContract]
    public class Reset
    {
        [DataMember(Name = "Standard", Order = 1)]
        public bool Standard { get; set; }
        [DataMember(Name = "Shot", Order = 2)]
        public bool Shot { get; set; }

        public Reset()
        {
            Standard = false;
            Shot = false;
        }

        public Reset Clone()
        {
            return (Reset)MemberwiseClone();
        }
    }
}
