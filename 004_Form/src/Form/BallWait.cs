/*
 * This object is shown when Status.Manager reports BallDetection false outside preview. It is the
 * complement of BallDetection, which shows for true. The check runs at Awake and on each
 * active-state callback from Active.Template.
 */
using UnityEngine;
using System;

namespace Form
{
    namespace Active
    {
        public class BallWait : Active.Template
        {
            protected override void OnUpdate()
            {
                string location = this.name + ".Active.BallWait.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Status.Manager status = Status.Manager.Instance;
                
                try
                {
                    bool active = false;

                    // Preview is tested first, so preview mode hides this object even while
                    // BallDetection is false. An exception skips SetActive, leaving the previous
                    // state in place.
                    if (status.Preview == false)
                    {
                        if (status.BallDetection == false)
                        {
                            active = true;
                        }
                    }

                    result = "gameObject.SetActive():" + active.ToString();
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
