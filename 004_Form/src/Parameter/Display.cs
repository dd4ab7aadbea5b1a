/*
 * Serializable window rectangle in integer pixels with a visibility flag, copied wholesale since
 * every field is a value type.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using Coordinate;

namespace Parameter
{
    [DataContract]
    public class Display
    {
        [DataMember(Name = "Show", Order = 1)]
        public bool Show { get; set; }

        [DataMember(Name = "X", Order = 11)]
        public int X { get; set; }
        [DataMember(Name = "Y", Order = 12)]
        public int Y { get; set; }
        [DataMember(Name = "Width", Order = 13)]
        public int Width { get; set; }
        [DataMember(Name = "Height", Order = 14)]
        public int Height { get; set; }

        public Display()
        {
            Show = true;

            // With Width 1920, an X of -1920 places the right edge at 0, so the default area lies
            // just left of the origin.
            X = -1920;
            Y = 0;
            Width = 1920;
            Height = 1080;
        }
        public Display Clone()
        {
            return (Display)this.MemberwiseClone();
        }
    }
}
