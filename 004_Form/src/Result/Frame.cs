/*
 * Groups one ball, face and shaft result into a serializable frame; Clone deep copies by calling
 * each part's own Clone, first replacing a null part on this object with a default one.
 */
using System.Runtime.Serialization;

namespace Result
{
    [DataContract]
    public class Frame
    {
        [DataMember(Name = "Ball", Order = 1)]
        public Ball Ball { get; set; }

        [DataMember(Name = "Face", Order = 2)]
        public Face Face { get; set; }

        [DataMember(Name = "Shaft", Order = 3)]
        public Shaft Shaft { get; set; }

        public Frame()
        {
            Ball = new Ball();
            Face = new Face();
            Shaft = new Shaft();
        }

        public Frame Clone()
        {
            // MemberwiseClone only creates the object; all three parts are reassigned below.
            Frame ret = (Frame)this.MemberwiseClone();

            if (Ball == null)
                Ball = new Ball();
            ret.Ball = Ball.Clone();

            if (Face == null)
                Face = new Face();
            ret.Face = Face.Clone();

            if (Shaft == null)
                Shaft = new Shaft();
            ret.Shaft = Shaft.Clone();

            return ret;
        }
    }
}
