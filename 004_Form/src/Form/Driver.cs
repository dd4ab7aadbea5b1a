/*
 * The driver position from the settings is applied to this object. At Awake and on each
 * arrangement callback registered by Arrangement.Template, Configuration.Arrangement.Driver is
 * copied into transform.localPosition. The position is therefore relative to the parent transform.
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
    namespace Arrangement
    {
        public class Driver : Arrangement.Template
        {
            protected override void OnUpdate()
            {
                string location = this.name + ".Driver.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Setting.Manager setting = Setting.Manager.Instance;

                try
                {
                    Setting.Manager.Configuration configuration = setting.GetConfiguration();
                    // All three components are overwritten, so the current localPosition only
                    // supplies the Vector3 to fill. Each configured value is cast to the float
                    // that Vector3 stores.
                    Vector3 position = this.transform.localPosition;
                    position.x = (float)configuration.Arrangement.Driver.X;
                    position.y = (float)configuration.Arrangement.Driver.Y;
                    position.z = (float)configuration.Arrangement.Driver.Z;

                    result = "transform.localPosition:";
                    result += position.x.ToString();
                    result += ("," + position.y.ToString());
                    result += ("," + position.z.ToString());
                    this.transform.localPosition = position;

                    // This log runs after the assignment. If reading the configuration throws, the
                    // catch logs the error and the object keeps its previous position.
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
