/*
 * This object is shown when, outside preview, Result.Manager returns exactly one shot and that
 * shot has ShowLogo true. Active.Template runs the check at Awake and on each active-state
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
        public class Logo : Active.Template
        {
            protected override void OnUpdate()
            {
                string location = this.name + ".Active.Logo.OnUpdate()";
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
                        // An empty list leaves the loop unrun, and two or more shots skip it, so
                        // the object is hidden in both cases. For a single shot this is the
                        // inverse of the ShowLogo == false test used for the trajectory object. If
                        // Shots() throws or yields null, the current state is kept.
                        if (shots.Count <= 1)
                        {
                            foreach (Result.Shot shot in shots)
                            {
                                if (shot.ShowLogo == true)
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
