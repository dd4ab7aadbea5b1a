/*
 * The main camera settings are applied to the Camera on this GameObject whenever the Form.Camera
 * hook OnUpdate runs. The horizontal world position is applied only when Move is set; the local
 * rotation and field of view come from Configuration.MainCamera. Each step logs its own line.
 * result is reset per step, so an error is logged against the step that was running. Without a
 * Camera component the method changes nothing and logs nothing.
 */
using UnityEngine;
using System;
using Singleton;

namespace Form
{
    namespace Position
    {
        public class Main : Form.Camera
        {
            /// <summary>
            /// This is set in the Inspector. When it is false, only rotation and field of view are
            /// applied and the camera keeps its scene position.
            /// </summary>
            [SerializeField] public bool Move;

            protected override void OnUpdate()
            {
                string location = this.name + ".Position.Main.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Setting.Manager setting = Setting.Manager.Instance;

                try
                {
                    Setting.Manager.Configuration configuration = setting.GetConfiguration();
                    UnityEngine.Camera camera = this.GetComponent<UnityEngine.Camera>();

                    if (camera != null)
                    {
                        if (Move == true)
                        {
                            // The current world position is the starting point, so y is kept and
                            // only x and z come from the settings. For example, a current y of 2
                            // with configured X 1 and Z -5 gives 1, 2, -5.
                            Vector3 position = camera.transform.position;
                            result = "camera.transform.position:";
                            position.x = (float)configuration.MainCamera.Position.X; 
                            position.z = (float)configuration.MainCamera.Position.Z; 
                            result += position.x.ToString();
                            result += ("," + position.y.ToString());
                            result += ("," + position.z.ToString());
                            camera.transform.position = position;
                            transfer.Output(Transfer.Logging.Level.Information, location + "," + result);
                        }

                        Coordinate.Vector rotation;
                        rotation = configuration.MainCamera.Rotation.Clone();
                        result = "camera.transform.localRotation:";
                        result += rotation.X.ToString();
                        result += ("," + rotation.Y.ToString());
                        result += ("," + rotation.Z.ToString());
                        // The rotation is applied whether or not Move is set. The configured
                        // values are Euler angles in degrees relative to the parent, cast to
                        // float.
                        this.transform.localRotation = Quaternion.Euler((float)rotation.X, (float)rotation.Y, (float)rotation.Z); 

                        Singleton.Template<Transfer.Manager>.Instance.Output(Transfer.Logging.Level.Information, location + "," + result);

                        result = "camera.FieldOfView:";
                        // Unity's fieldOfView is the vertical view angle in degrees. It is read
                        // back after assignment, so the log shows the value the camera actually
                        // holds.
                        camera.fieldOfView = configuration.MainCamera.FieldOfView; 
                        result += camera.fieldOfView.ToString();
                        Singleton.Template<Transfer.Manager>.Instance.Output(Transfer.Logging.Level.Information, location + "," + result);

                    }
                }
                catch (Exception exception)
                {
                    result += ("," + exception.Message);
                    transfer.Output(Transfer.Logging.Level.Error, location + "," + result);
                }
            }
        }
    }
}
