/*
 * This object is shown when Status.Manager reports BallDetection true outside preview. BallWait
 * tests the opposite value, so outside preview their conditions are complementary. The check runs
 * at Awake and on each active-state callback from Active.Template.
 */
using UnityEngine;
using System;

namespace Form
{
    namespace Active
    {
        public class BallDetection : Active.Template
        {
            protected override void OnUpdate()
            {
                string location = this.name + ".Active.BallDetection.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Status.Manager status = Status.Manager.Instance;
                
                try
                {
                    bool active = false;

                    // In preview mode both this object and BallWait stay hidden. An exception
                    // skips SetActive, so the previous state is kept and the error is logged.
                    if (status.Preview == false)
                    {
                        if (status.BallDetection == true)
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
