/*
 * This object is shown only when Status.Manager reports Arrangement true and Preview false. The
 * check runs at Awake and on each active-state callback registered by Active.Template.
 */
using UnityEngine;
using System;

namespace Form
{
    namespace Active
    {
        public class Arrangement : Active.Template
        {
            protected override void OnUpdate()
            {
                string location = this.name + ".Active.Arrangement.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Status.Manager status = Status.Manager.Instance;
                
                try
                {
                    bool active = false;

                    // Preview is tested first, so preview mode hides the object whatever
                    // Arrangement says. If an exception is thrown, SetActive is skipped and the
                    // object keeps its previous state.
                    if (status.Preview == false)
                    {
                        if (status.Arrangement == true)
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
