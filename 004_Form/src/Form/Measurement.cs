/*
 * Each time the Form.Camera hook OnUpdate runs, the Camera on this GameObject is set up from
 * Configuration.MeasurementCamera. The world x and z position are applied only when Move is set,
 * then the local rotation and the field of view. Each step resets result and logs separately, so a
 * failure is reported with the step in progress. The method does nothing and logs nothing when the
 * GameObject has no Camera component.
 */
using UnityEngine;
using System;
using Singleton;
using Transfer;
using Converter;
using DG.Tweening;
using Coordinate;
using Setting;

namespace Form
{
    namespace Position
    {
        public class Measurement : Form.Camera
        {
            /// <summary>
            /// This Inspector switch chooses whether the camera is moved. When it is false, the
            /// scene position is kept and only rotation and field of view change.
            /// </summary>
            [SerializeField] public bool Move;

            protected override void OnUpdate()
            {
                string location = this.name + ".Position.Measurement.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Setting.Manager setting = Setting.Manager.Instance;

                try
                {
                    Setting.Manager.Configuration configuration = setting.GetConfiguration();
                    UnityEngine.Camera camera = this.GetComponent<UnityEngine.Camera>();

                    if (camera != null)
                    {
                        // Move only gates the position step. The rotation and field of view below
                        // are applied on every run that finds a Camera.
                        if (Move == true)
                        {
                            // y keeps its current world value because only x and z are replaced.
                            // For example, current 0, 3, 0 with configured X 4 and Z 2 becomes 4,
                            // 3, 2.
                            Vector3 position = camera.transform.position;
                            result = "camera.transform.position:";
                            position.x = (float)configuration.MeasurementCamera.Position.X; 
                            position.z = (float)configuration.MeasurementCamera.Position.Z; 
                            result += position.x.ToString();
                            result += ("," + position.y.ToString());
                            result += ("," + position.z.ToString());
                            camera.transform.position = position;
                            transfer.Output(Transfer.Logging.Level.Information, location + "," + result);
                        }

                        Coordinate.Vector rotation;
                        rotation = configuration.MeasurementCamera.Rotation.Clone();
                        result = "camera.transform.localRotation:";
                        result += rotation.X.ToString();
                        result += ("," + rotation.Y.ToString());
                        result += ("," + rotation.Z.ToString());
                        // The configured angles are Euler degrees applied relative to the parent,
                        // each narrowed to float.
                        this.transform.localRotation = Quaternion.Euler((float)rotation.X, (float)rotation.Y, (float)rotation.Z); 
                        Singleton.Template<Transfer.Manager>.Instance.Output(Transfer.Logging.Level.Information, location + "," + result);

                        result = "camera.FieldOfView:";
                        // The value is read back for the log, so the logged number is what the
                        // camera holds after assignment.
                        camera.fieldOfView = configuration.MeasurementCamera.FieldOfView; 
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
