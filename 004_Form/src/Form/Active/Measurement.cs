/*
 * Outside preview mode this object is shown, and in preview mode it is hidden. Active.Template
 * registers the override, so it runs once at Awake and again on each active-state callback. Each
 * run reads Status.Manager.Preview and switches the GameObject on or off to match.
 */
using UnityEngine;
using System;

namespace Form
{
    namespace Active
    {
        public class Measurement : Active.Template
        {
            protected override void OnUpdate()
            {
                string location = this.name + ".Active.Measurement.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Status.Manager status = Status.Manager.Instance;
                
                try
                {
                    bool active = false;

                    if (status.Preview == false)
                    {
                            active = true;
                    }

                    result = "gameObject.SetActive():" + active.ToString();
                    // The callback is detached only in OnDestroy, so a later call can switch a
                    // deactivated object back on. If an exception is thrown before this line, the
                    // object keeps its current state.
                    this.gameObject.SetActive(active);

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
