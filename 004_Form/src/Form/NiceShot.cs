/*
 * This object is shown when, outside preview, Result.Manager returns exactly one shot and that
 * shot has NiceShot true. Active.Template runs the check at Awake and on each active-state
 * callback.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Form
{
    namespace Active
    {
        public class NiceShot : Active.Template
        {
            protected override void OnUpdate()
            {
                string location = this.name + ".Active.NiceShot.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Result.Manager pick = Result.Manager.Instance; 
                Status.Manager status = Status.Manager.Instance; 

                try
                {
                    List<Result.Shot> shots = pick.Shots();
                    bool active = false;

                    if (status.Preview == false)
                    {
                        // With no shots the loop never runs, and with two or more it is skipped,
                        // so active stays false in both cases. A single shot with NiceShot false
                        // also leaves the object hidden. If Shots() throws or yields null, the
                        // catch logs the error and the object keeps its state.
                        if (shots.Count <= 1)
                        {
                            foreach (Result.Shot shot in shots)
                            {
                                if (shot.NiceShot == true)
                                {
                                    active = true;
                                }
                            }
                        }
                    }

                    result = "gameObject.SetActive():" + active.ToString();
                    this.gameObject.SetActive(active);

                    transfer.Output(Transfer.Logging.Level.Information, location + "," + result );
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
