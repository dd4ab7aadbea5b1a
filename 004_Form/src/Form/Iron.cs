/*
 * The iron settings position this object and may also rescale it. At Awake and on each arrangement
 * callback from Arrangement.Template, Configuration.Arrangement.Iron becomes
 * transform.localPosition. Configuration.Arrangement.IronScale becomes transform.localScale only
 * when its X value is positive. The position is written before the scale is read, so a failure at
 * the scale step keeps the new position.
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
        public class Iron : Arrangement.Template
        {
            protected override void OnUpdate()
            {
                string location = this.name + ".Iron.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Setting.Manager setting = Setting.Manager.Instance;
                
                try
                {
                    Setting.Manager.Configuration configuration = setting.GetConfiguration();
                    Vector3 position;

                    // Every component is replaced, so the copy of localPosition only provides the
                    // Vector3 to fill. The casts narrow the configured values to float.
                    position = this.transform.localPosition;
                    position.x = (float)configuration.Arrangement.Iron.X;
                    position.y = (float)configuration.Arrangement.Iron.Y;
                    position.z = (float)configuration.Arrangement.Iron.Z;

                    result = "transform.localPosition:";
                    result += position.x.ToString();
                    result += ("," + position.y.ToString());
                    result += ("," + position.z.ToString());
                    this.transform.localPosition = position;

                    // Only X is tested. With IronScale 0.8, 1, 1.2 the scale becomes 0.8, 1, 1.2.
                    // With an X of 0 or below, the current localScale is kept and Y and Z are not
                    // applied either.
                    if (configuration.Arrangement.IronScale.X > 0)
                    {
                        Vector3 scale;

                        scale = this.transform.localScale;
                        scale.x = (float)configuration.Arrangement.IronScale.X;
                        scale.y = (float)configuration.Arrangement.IronScale.Y;
                        scale.z = (float)configuration.Arrangement.IronScale.Z;

                        result += ",transform.localScale:";
                        result += scale.x.ToString();
                        result += ("," + scale.y.ToString());
                        result += ("," + scale.z.ToString());
                        this.transform.localScale = scale;
                    }
                    else
                    {
                        result += ",transform.localScale is negative";
                    }

                    // One log line covers both the position and the scale outcome, because result
                    // was appended to rather than reset between them.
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
