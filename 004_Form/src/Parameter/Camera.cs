/*
 * Serializable camera pose and field of view, with a copy that also fills in missing vectors and a
 * negative field of view.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using Coordinate;

namespace Parameter
{
    [DataContract]
    public class Camera
    {
        [DataMember(Name = "Position", Order = 1)]
        public Vector Position { get; set; }
        [DataMember(Name = "Rotation", Order = 2)]
        public Vector Rotation { get; set; }
        [DataMember(Name = "FieldOfView", Order = 3)]
        public float FieldOfView { get; set; }

        public Camera()
        {
            Position = new Vector();
            Rotation = new Vector();
            FieldOfView = 0.0f;
        }
        /// <summary>
        /// Null vectors become zero vectors and a negative FieldOfView becomes 15, on both this
        /// instance and the copy. Zero, the constructor default, is kept, so -2 yields 15 but 0
        /// stays 0.
        /// </summary>
        public Camera Clone()
        {
            Camera result = (Camera)this.MemberwiseClone();
            if (Position == null) {
                Position = new Vector();
            }
            result.Position = Position.Clone();
            if (Rotation == null) {
                Rotation = new Vector();
            }
            result.Rotation = Rotation.Clone();
            if (FieldOfView < 0.0f) {
                FieldOfView = 15.0f;
            }
            result.FieldOfView = FieldOfView;
            return result;
        }
    }
}
