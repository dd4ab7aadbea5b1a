/*
 * Turns the object to one of two sets of Euler angles. Each OnUpdate call picks the set by whether
 * the equipment configuration reports a left origin, applies it as the local rotation and logs the
 * chosen angles. If any step throws, the error is logged with whatever detail was gathered so far.
 */
using Singleton;
using UnityEngine;

namespace Form.Origin
{
    public class Rotation : Camera
    {
        /// <summary>
        /// Euler angles in degrees used when LeftOrigin is false; the matching Left fields are used
        /// when it is true. All default to zero, which leaves the object unrotated.
        /// </summary>
        [SerializeField]
        public float RightOriginX = 0f;
        [SerializeField]
        public float LeftOriginX = 0f;
        [SerializeField]
        public float RightOriginY = 0f;
        [SerializeField]
        public float LeftOriginY = 0f;
        [SerializeField]
        public float RightOriginZ = 0f;
        [SerializeField]
        public float LeftOriginZ = 0f;

        override protected void OnUpdate()
        {
            var title = this.name + ".Origin.Rotation.OnUpdate()";
            var info = "";
            var transferManager = Transfer.Manager.Instance;
            
            Setting.Manager settingManager = Setting.Manager.Instance;
            // If reading the configuration throws, the rotation stays as it was and only the error
            // line is logged.
            try
            {
                var configuration = settingManager.GetConfiguration();
                var rotation = new Vector3();
                info = "LeftOrigin:" + $"{configuration.Equipment.LeftOrigin}";
                if (configuration.Equipment.LeftOrigin)
                {
                    rotation.x = LeftOriginX;
                    rotation.y = LeftOriginY;
                    rotation.z = LeftOriginZ;
                }
                else
                {
                    rotation.x = RightOriginX;
                    rotation.y = RightOriginY;
                    rotation.z = RightOriginZ;
                }
                info += ",transform.localRotation:";
                info += $"{rotation.x}";
                info += $",{rotation.y}";
                info += $",{rotation.z}";
                // Quaternion.Euler reads degrees, so a Y value of 180 gives a half turn about Y
                // relative to the parent.
                this.transform.localRotation = Quaternion.Euler(rotation);
                transferManager.Output(Transfer.Logging.Level.Information, title + "," + info);
            }
            catch(System.Exception exception)
            {
                info += "," + exception.Message;
                transferManager.Output(Transfer.Logging.Level.Error, title + "," + info);
            }
        }
    }
}
