/*
 * Serializable scene selector holding one category; the shallow copy is complete because the enum
 * is a value type.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Parameter
{
    [DataContract]
    public class Scene
    {
        /// <summary>
        /// Values run 0 to 4 in order, so an unset Category is Run.
        /// </summary>
        public enum EnumCategory
        {
            Run,
            ProjectorPosition,
            CameraTransform,
            ProjectionTransform,
            Quit,
        }
        [DataMember(Name = "Category", Order = 1)]
        public EnumCategory Category { get; set; }

        public Scene()
        {
        }
        public Scene Clone()
        {
            return (Scene)this.MemberwiseClone();
        }
    }
}
