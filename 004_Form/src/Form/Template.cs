/*
 * This is the base for components that place or size themselves from settings. Awake registers
 * OnUpdate with Converter.Manager.AttachArrangement and runs it once. OnDestroy removes it with
 * DetachArrangement. This uses the arrangement registration, not the active-state one used by
 * Active.Template. Subclasses such as Driver and Iron put their layout code in OnUpdate; the base
 * version does nothing.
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
        public class Template : MonoBehaviour
        {
            /// <summary>
            /// Unity calls Awake once per object. An override must call base.Awake(), or the
            /// component is neither registered nor placed.
            /// </summary>
            protected virtual void Awake()
            {
                string location = this.name + ".Arrangement.Template.Awake()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Converter.Manager converter = Converter.Manager.Instance;
                
                try
                {
                    // result is set before each step, so the catch logs the step that threw. A
                    // failing AttachArrangement skips the initial OnUpdate.
                    result = "Converter.Manager.AttachArrangement():OnUpdate";
                    converter.AttachArrangement(OnUpdate);
                    transfer.Output(Transfer.Logging.Level.Information, location + "," + result);

                    result = "OnUpdate()";
                    OnUpdate();
                    transfer.Output(Transfer.Logging.Level.Information, location + "," + result);
                }
                catch (Exception exception)
                {
                    result += ("," + exception.Message);
                    transfer.Output(Transfer.Logging.Level.Error, location + "," + result);
                }
            }

            protected virtual void OnDestroy()
            {
                string location = this.name + ".Arrangement.Template.OnDestroy()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Converter.Manager converter = Converter.Manager.Instance;
                
                try
                {
                    result = "Converter.Manager.DettachArrangement():OnUpdate";
                    // This passes the same method group, on the same instance, that Awake
                    // attached. The delegates are therefore equal, so the converter can find the
                    // registration Awake added.
                    converter.DetachArrangement(OnUpdate);
                    transfer.Output(Transfer.Logging.Level.Information, location + "," + result);
                }
                catch (Exception exception)
                {
                    result += ("," + exception.Message);
                    transfer.Output(Transfer.Logging.Level.Error, location + "," + result);
                }
            }

            protected virtual void OnUpdate() {}   
        }
    }
}
