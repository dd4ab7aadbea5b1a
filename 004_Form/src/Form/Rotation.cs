/*
 * This object's local rotation comes from Euler angles set in the Inspector, chosen by the
 * LeftOrigin and FlipSideUp flags of the equipment configuration. Only the X and Z angles vary by
 * case, while Y is always NormalY. Each run starts from a new vector, so the rotation depends only
 * on the flags and these fields.
 */
using UnityEngine;
using System;

namespace Form
{
    namespace Calibration
    {
        public class Rotation : Form.Camera
        {
            /// <summary>
            /// The names follow the four cases: Normal for neither flag, OriginLeft for LeftOrigin
            /// only, OriginLeftFlipSideUp for both, and FlipSideUp for FlipSideUp only. Values are
            /// degrees and default to 0.
            /// </summary>
            [SerializeField] public float NormalX;
            [SerializeField] public float OriginLeftX;
            [SerializeField] public float OriginLeftFlipSideUpX;
            [SerializeField] public float FlipSideUpX;
            [SerializeField] public float NormalY;
            [SerializeField] public float NormalZ;
            [SerializeField] public float OriginLeftZ;
            [SerializeField] public float OriginLeftFlipSideUpZ;
            [SerializeField] public float FlipSideUpZ;

            protected override void OnUpdate()
            {
                string location = this.name + ".Calibration.Rotation.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Setting.Manager setting = Setting.Manager.Instance;

                try
                {
                    Setting.Manager.Configuration configuration = setting.GetConfiguration();
                    Vector3 rotation;

                    rotation = new Vector3();
                    // Normal X and Z remain when neither flag is set. Y is set here and no branch
                    // changes it.
                    rotation.x = NormalX;
                    rotation.y = NormalY;
                    rotation.z = NormalZ;

                    result = "LeftOrigin:" + configuration.Equipment.LeftOrigin.ToString();
                    result += ",FlipSideUp:" + configuration.Equipment.FlipSideUp.ToString();
                    // LeftOrigin is tested first, so both flags true selects the
                    // OriginLeftFlipSideUp pair. For example, with OriginLeftFlipSideUpX 10,
                    // NormalY 90 and OriginLeftFlipSideUpZ 180, the rotation is 10, 90, 180.
                    if (configuration.Equipment.LeftOrigin == true)
                    {
                        if (configuration.Equipment.FlipSideUp == true)
                        {
                            rotation.x = OriginLeftFlipSideUpX;
                            rotation.z = OriginLeftFlipSideUpZ;
                        }
                        else
                        {
                            rotation.x = OriginLeftX;
                            rotation.z = OriginLeftZ;
                        }
                    }
                    else if (configuration.Equipment.FlipSideUp == true)
                    {
                        rotation.x = FlipSideUpX;
                        rotation.z = FlipSideUpZ;
                    }

                    result += ",transform.localRotation:";
                    result += rotation.x.ToString();
                    result += ("," + rotation.y.ToString());
                    result += ("," + rotation.z.ToString());
                    // If reading the configuration throws, this line is skipped and the previous
                    // rotation is kept.
                    this.transform.localRotation = Quaternion.Euler(rotation);

                    transfer.Output(Transfer.Logging.Level.Information, location + "," + result);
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
