/*
 * This object's local rotation comes from one of two Euler angle triples set in the Inspector. The
 * FlipSideUp flag of the equipment configuration chooses between them. OnUpdate overrides the
 * Form.Camera hook and builds a new vector on each run, so the same flag always gives the same
 * rotation.
 */
using UnityEngine;
using System;

namespace Form
{
    namespace FlipSideUp
    {
        public class Rotation : Form.Camera
        {
            /// <summary>
            /// Normal holds the angles for FlipSideUp false and Reverse holds those for true, in
            /// degrees. Fields left unset are 0, so an unconfigured triple gives no rotation
            /// relative to the parent.
            /// </summary>
            [SerializeField] public float NormalX;
            [SerializeField] public float ReverseX;
            [SerializeField] public float NormalY;
            [SerializeField] public float ReverseY;
            [SerializeField] public float NormalZ;
            [SerializeField] public float ReverseZ;

            protected override void OnUpdate()
            {
                string location = this.name + ".FlipSideUp.Rotation.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Setting.Manager setting = Setting.Manager.Instance;

                try
                {
                    Setting.Manager.Configuration configuration = setting.GetConfiguration();
                    Vector3 rotation;

                    rotation = new Vector3();
                    result = "FlipSideUp:" + configuration.Equipment.FlipSideUp.ToString();
                    // For example, with the flag true and ReverseX, ReverseY, ReverseZ set to 0,
                    // 0, 180, the object is turned 180 degrees about Z relative to its parent.
                    // With the flag false, the Normal triple is used instead.
                    if (configuration.Equipment.FlipSideUp == true)
                    {
                        rotation.x = ReverseX;
                        rotation.y = ReverseY;
                        rotation.z = ReverseZ;
                    }
                    else
                    {
                        rotation.x = NormalX;
                        rotation.y = NormalY;
                        rotation.z = NormalZ;
                    }

                    result += ",transform.localRotation:";
                    result += rotation.x.ToString();
                    result += "," + rotation.y.ToString();
                    result += "," + rotation.z.ToString();
                    // If reading the configuration throws, this assignment is skipped and the
                    // previous rotation stays in place.
                    this.transform.localRotation = Quaternion.Euler(rotation);

                    transfer.Output(Transfer.Logging.Level.Information, location + "," + result);
                }
                catch (Exception exception)
                {
                    result += "," + exception.Message;
                    transfer.Output(Transfer.Logging.Level.Error, location + "," + result);
                }
            }
        }
    }
}
