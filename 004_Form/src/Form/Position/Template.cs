/*
 * This object's local position comes from one of four coordinate triples set in the Inspector. The
 * LeftOrigin and FlipSideUp flags of the equipment configuration choose the triple. OnUpdate
 * overrides the Form.Camera hook and replaces all of localPosition on each run. The result
 * therefore depends only on the two flags and the twelve fields.
 */
using UnityEngine;
using System;

namespace Form
{
    namespace Position
    {
        public class Template : Form.Camera
        {
            /// <summary>
            /// The fields are grouped by case: Normal for neither flag, OriginLeft for LeftOrigin
            /// alone, OriginLeftFlipSideUp for both, and FlipSideUp for FlipSideUp alone. Unset
            /// fields are 0, so an unconfigured case puts the object at its parent's origin.
            /// </summary>
            [SerializeField] public float NormalX;
            [SerializeField] public float OriginLeftX;
            [SerializeField] public float OriginLeftFlipSideUpX;
            [SerializeField] public float FlipSideUpX;
            [SerializeField] public float NormalY;
            [SerializeField] public float OriginLeftY;
            [SerializeField] public float OriginLeftFlipSideUpY;
            [SerializeField] public float FlipSideUpY;
            [SerializeField] public float NormalZ;
            [SerializeField] public float OriginLeftZ;
            [SerializeField] public float OriginLeftFlipSideUpZ;
            [SerializeField] public float FlipSideUpZ;

            protected override void OnUpdate()
            {
                string location = this.name + ".Position.Synthetic.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Setting.Manager setting = Setting.Manager.Instance;

                try
                {
                    Setting.Manager.Configuration configuration = setting.GetConfiguration();
                    Vector3 position;

                    position = this.transform.localPosition;
                    // Normal is the fallback. No branch below replaces it when both flags are
                    // false.
                    position.x = NormalX;
                    position.y = NormalY;
                    position.z = NormalZ;

                    result = "LeftOrigin:" + configuration.Equipment.LeftOrigin.ToString();
                    result += ",FlipSideUp:" + configuration.Equipment.FlipSideUp.ToString();
                    // LeftOrigin is tested first, so with both flags true the OriginLeftFlipSideUp
                    // triple wins over FlipSideUp. For example, LeftOrigin true and FlipSideUp
                    // false gives OriginLeftX, OriginLeftY, OriginLeftZ.
                    if (configuration.Equipment.LeftOrigin == true)
                    {
                        if (configuration.Equipment.FlipSideUp == true)
                        {
                            position.x = OriginLeftFlipSideUpX;
                            position.y = OriginLeftFlipSideUpY;
                            position.z = OriginLeftFlipSideUpZ;
                        }
                        else
                        {
                            position.x = OriginLeftX;
                            position.y = OriginLeftY;
                            position.z = OriginLeftZ;
                        }
                    }
                    else if (configuration.Equipment.FlipSideUp == true)
                    {
                        position.x = FlipSideUpX;
                        position.y = FlipSideUpY;
                        position.z = FlipSideUpZ;
                    }

                    result += ",transform.localPosition:";
                    result += position.x.ToString();
                    result += ("," + position.y.ToString());
                    result += ("," + position.z.ToString());
                    // If reading the configuration throws, this assignment is skipped and the
                    // previous position stays in place.
                    this.transform.localPosition = position;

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
