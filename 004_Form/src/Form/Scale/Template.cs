/*
 * This object's local scale comes from one of four triples set in the Inspector, chosen by the
 * LeftOrigin and FlipSideUp flags of the equipment configuration. OnUpdate overrides the
 * Form.Camera hook. Each run builds a new vector and replaces all three components, so no earlier
 * scale carries over.
 */
using UnityEngine;
using System;

namespace Form.Scale
{
    public class Template : Form.Camera
    {
        /// <summary>
        /// Every field defaults to 1, so a case left unconfigured keeps unit scale. The groups are
        /// Normal for neither flag, OriginLeft for LeftOrigin only, OriginLeftFlipSideUp for both,
        /// and FlipSideUp for FlipSideUp only.
        /// </summary>
        [SerializeField] public float NormalX = 1;
        [SerializeField] public float OriginLeftX = 1;
        [SerializeField] public float OriginLeftFlipSideUpX = 1;
        [SerializeField] public float FlipSideUpX = 1;
        [SerializeField] public float NormalY = 1;
        [SerializeField] public float OriginLeftY = 1;
        [SerializeField] public float OriginLeftFlipSideUpY = 1;
        [SerializeField] public float FlipSideUpY = 1;
        [SerializeField] public float NormalZ = 1;
        [SerializeField] public float OriginLeftZ = 1;
        [SerializeField] public float OriginLeftFlipSideUpZ = 1;
        [SerializeField] public float FlipSideUpZ = 1;

        protected override void OnUpdate()
        {
            string location = this.name + ".Scale.Synthetic.OnUpdate()";
            string result = "";
            Transfer.Manager transfer = Transfer.Manager.Instance;
            Setting.Manager setting = Setting.Manager.Instance;

            try
            {
                Setting.Manager.Configuration configuration = setting.GetConfiguration();
                Vector3 scale = new Vector3();

                // The Normal triple stays when neither flag is set, because no branch below
                // touches it then.
                scale.x = NormalX;
                scale.y = NormalY;
                scale.z = NormalZ;

                result = "LeftOrigin:" + configuration.Equipment.LeftOrigin.ToString();
                result += ",FlipSideUp:" + configuration.Equipment.FlipSideUp.ToString();
                // LeftOrigin takes priority over FlipSideUp. For example, LeftOrigin false and
                // FlipSideUp true with FlipSideUpX -1 and the rest at 1 gives -1, 1, 1, which
                // mirrors the object along X.
                if (configuration.Equipment.LeftOrigin == true)
                {
                    if (configuration.Equipment.FlipSideUp == true)
                    {
                        scale.x = OriginLeftFlipSideUpX;
                        scale.y = OriginLeftFlipSideUpY;
                        scale.z = OriginLeftFlipSideUpZ;
                    }
                    else
                    {
                        scale.x = OriginLeftX;
                        scale.y = OriginLeftY;
                        scale.z = OriginLeftZ;
                    }
                }
                else if (configuration.Equipment.FlipSideUp == true)
                {
                    scale.x = FlipSideUpX;
                    scale.y = FlipSideUpY;
                    scale.z = FlipSideUpZ;
                }

                result += ",transform.localScale:";
                result += scale.x.ToString();
                result += ("," + scale.y.ToString());
                result += ("," + scale.z.ToString());
                // If reading the configuration throws, the previous scale is kept and the error is
                // logged.
                this.transform.localScale = scale;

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
