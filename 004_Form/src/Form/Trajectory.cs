/*
 * Each time the Form.Camera hook OnUpdate runs, the Camera on this GameObject is configured from
 * Configuration.TrajectoryCamera. The world x and z position are applied only when Move is set,
 * then the local rotation and the field of view. result is reset and logged per step, so an error
 * is reported against the step that was running. When the GameObject has no Camera component,
 * nothing is changed or logged.
 */
using UnityEngine;
using System;

namespace Form
{
    namespace Position
    {
        public class Trajectory : Form.Camera
        {
            /// <summary>
            /// This Inspector flag gates the position step. When it is false, the camera keeps its
            /// scene position but still gets rotation and field of view.
            /// </summary>
            [SerializeField] public bool Move;

            protected override void OnUpdate()
            {
                string location = this.name + ".Position.Trajectory.OnUpdate()";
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
                            // Starting from the current world position keeps y. For example,
                            // current 1, 6, 1 with configured X -2 and Z 8 becomes -2, 6, 8.
                            Vector3 position = camera.transform.position;
                            result = "camera.transform.position:";
                            position.x = (float)configuration.TrajectoryCamera.Position.X; 
                            position.z = (float)configuration.TrajectoryCamera.Position.Z; 
                            result += position.x.ToString();
                            result += ("," + position.y.ToString());
                            result += ("," + position.z.ToString());
                            camera.transform.position = position;
                            transfer.Output(Transfer.Logging.Level.Information, location + "," + result);
                        }

                        Coordinate.Vector rotation;
                        rotation = configuration.TrajectoryCamera.Rotation.Clone();
                        result = "camera.transform.localRotation:";
                        result += rotation.X.ToString();
                        result += ("," + rotation.Y.ToString());
                        result += ("," + rotation.Z.ToString());
                        // The angles are Euler degrees relative to the parent, narrowed to float.
                        // They are applied on every run that finds a Camera.
                        this.transform.localRotation = Quaternion.Euler((float)rotation.X, (float)rotation.Y, (float)rotation.Z); 
                        Singleton.Template<Transfer.Manager>.Instance.Output(Transfer.Logging.Level.Information, location + "," + result);

                        result = "camera.FieldOfView:";
                        // fieldOfView is read back for the log, so the log shows the value the
                        // camera holds after assignment.
                        camera.fieldOfView = configuration.TrajectoryCamera.FieldOfView; 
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
