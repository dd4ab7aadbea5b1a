/*
 * Holds a single show flag, true by default; the clone is independent since its only field is a
 * bool.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Parameter
{
    public class Preview
    {
        [DataMember(Name = "Show", Order = 1)]
        public bool Show { get; set; }

        public Preview()
        {
            Show = true;
        }
        public Preview Clone()
        {
            return (Preview)this.MemberwiseClone();
        }
    }
}
