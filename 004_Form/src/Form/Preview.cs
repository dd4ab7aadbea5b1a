/*
 * This object is shown only while Status.Manager reports Preview true. The other Active.Template
 * subclasses here all hide themselves in preview, so this one does the reverse. The check runs at
 * Awake and on each active-state callback.
 */
using UnityEngine;
using System;

namespace Form
{
    namespace Active
    {
        public class Preview : Active.Template
        {
            protected override void OnUpdate()
            {
                string location = this.name + ".Active.Preview.OnUpdate()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Status.Manager status = Status.Manager.Instance;
                
                try
                {
                    bool active = false;

                    if (status.Preview == true)
                    {
                        active = true;
                    }

                    // If an exception is thrown before this point, SetActive is skipped and the
                    // object keeps its previous state.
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
