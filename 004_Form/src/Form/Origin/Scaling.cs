/*
 * Sets the object's local scale to one of two per-axis factor sets. Each OnUpdate call picks the
 * set by whether the equipment configuration reports a left origin, applies it and logs it. If any
 * step throws, the error is logged with whatever detail was gathered so far.
 */
using Singleton;
using UnityEngine;

namespace Form.Origin
{
    public class Scaling : Camera
    {
        /// <summary>
        /// Per-axis scale factors used when LeftOrigin is false; the matching Left fields apply
        /// when it is true. The defaults of 1 keep the original size, and a negative factor mirrors
        /// the object along that axis.
        /// </summary>
        [SerializeField]
        public float RightOriginX = 1f;
        [SerializeField]
        public float LeftOriginX = 1f;
        [SerializeField]
        public float RightOriginY = 1f;
        [SerializeField]
        public float LeftOriginY = 1f;
        [SerializeField]
        public float RightOriginZ = 1f;
        [SerializeField]
        public float LeftOriginZ = 1f;

        override protected void OnUpdate()
        {
            var title = this.name + ".Origin.Scaling.OnUpdate()";
            var info = "";
            var transferManager = Transfer.Manager.Instance;
            
            Setting.Manager settingManager = Setting.Manager.Instance;
            try
            {
                var configuration = settingManager.GetConfiguration();
                var scaling = new Vector3();
                info = "LeftOrigin:" + $"{configuration.Equipment.LeftOrigin}";
                if (configuration.Equipment.LeftOrigin)
                {
                    scaling.x = LeftOriginX;
                    scaling.y = LeftOriginY;
                    scaling.z = LeftOriginZ;
                }
                else
                {
                    scaling.x = RightOriginX;
                    scaling.y = RightOriginY;
                    scaling.z = RightOriginZ;
                }
                info += ",transform.localScale:";
                info += $"{scaling.x}";
                info += $",{scaling.y}";
                info += $",{scaling.z}";
                // The scale is assigned, not multiplied into the old one, so an X of 2 doubles the
                // width relative to the parent, whatever scale was set before.
                this.transform.localScale = scaling;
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
