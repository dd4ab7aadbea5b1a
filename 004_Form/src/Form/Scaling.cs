/*
 * This object's local scale comes from a Normal or a Reverse triple set in the Inspector, chosen
 * by the FlipSideUp flag of the equipment configuration. OnUpdate overrides the Form.Camera hook
 * and builds a new vector on every run. The same flag therefore always gives the same scale.
 */
using UnityEngine;
using System;

namespace Form
{
    namespace FlipSideUp
    {
        public class Scaling : Form.Camera
        {
            /// <summary>
            /// Defaults of 1 mean a triple left unset keeps unit scale. Normal applies for
            /// FlipSideUp false and Reverse for true.
            /// </summary>
            [SerializeField] public float NormalX = 1;
            [SerializeField] public float ReverseX = 1;
            [SerializeField] public float NormalY = 1;
            [SerializeField] public float ReverseY = 1;
            [SerializeField] public float NormalZ = 1;
            [SerializeField] public float ReverseZ = 1;

            protected override void OnUpdate()
            {
                string location = this.name + ".FlipSideUp.Scaling.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Setting.Manager setting = Setting.Manager.Instance;

                try
                {
                    Setting.Manager.Configuration configuration = setting.GetConfiguration();
                    Vector3 scale;

                    scale = new Vector3();
                    result = "FlipSideUp:" + configuration.Equipment.FlipSideUp.ToString();
                    // For example, with the flag true and ReverseX, ReverseY, ReverseZ set to 1,
                    // -1, 1, the object is mirrored vertically. With the flag false, the Normal
                    // values apply unchanged.
                    if (configuration.Equipment.FlipSideUp == true)
                    {
                        scale.x = ReverseX;
                        scale.y = ReverseY;
                        scale.z = ReverseZ;
                    }
                    else
                    {
                        scale.x = NormalX;
                        scale.y = NormalY;
                        scale.z = NormalZ;
                    }

                    result += ",transform.localRotation:";
                    result += scale.x.ToString();
                    result += "," + scale.y.ToString();
                    result += "," + scale.z.ToString();
                    // If reading the configuration throws, this assignment is skipped and the
                    // object keeps its previous scale.
                    this.transform.localScale = scale;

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
