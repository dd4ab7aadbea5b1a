/*
 * Serializable device options, a language entry and two orientation flags, copied shallowly since
 * the only reference field is an immutable string.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using Coordinate;

namespace Parameter
{
    [DataContract]
    public class Equipment
    {
        [DataMember(Name = "Language", Order = 1)]
        public string Language { get; set; }

        [DataMember(Name = "LeftOrigin", Order = 11)]
        public bool LeftOrigin { get; set; }
        [DataMember(Name = "FlipSideUp", Order = 12)]
        public bool FlipSideUp { get; set; }

        public Equipment()
        {
            // The default language is a JSON file name, not a language code, and both orientation
            // flags start false.
            Language = "localizedText_en-US.json";
            LeftOrigin = false;
            FlipSideUp = false;
        }
        public Equipment Clone()
        {
            return (Equipment)this.MemberwiseClone();
        }
    }
}
