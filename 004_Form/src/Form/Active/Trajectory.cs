/*
 * Visibility here depends on the shot results. Outside preview, the object is shown only when
 * Result.Manager returns exactly one shot and that shot has ShowLogo false. Active.Template runs
 * this at Awake and on each active-state callback.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Form
{
    namespace Active
    {
        public class Trajectory : Template
        {
            protected override void OnUpdate()
            {
                string location = this.name + ".Active.Trajectory.OnUpdate()";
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
                        // active stays false in both cases. With a single shot, this object and
                        // the one testing ShowLogo == true are never on together. If Shots()
                        // throws or yields null, the catch logs the error and the current state is
                        // kept.
                        if (shots.Count <= 1)
                        {
                            foreach (Result.Shot shot in shots)
                            {
                                if (shot.ShowLogo == false)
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
