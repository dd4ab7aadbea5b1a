/*
 * This is the base for components that switch their own GameObject on and off. Awake passes the
 * virtual OnUpdate to Converter.Manager.AttachActive, then runs it once so the object starts in
 * the right state. OnDestroy passes the same method to DetachActive. Subclasses put their
 * visibility rule in OnUpdate, and the base version does nothing.
 */
using UnityEngine;
using System;

namespace Form
{
    namespace Active
    {
        public class Template : MonoBehaviour
        {
            /// <summary>
            /// Unity calls Awake only once per object. Registration is therefore not repeated when
            /// a subclass deactivates and later reactivates its object. An override must call
            /// base.Awake() or the component is never registered.
            /// </summary>
            protected virtual void Awake()
            {
                string location = this.name + ".Active.Template.Awake()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Converter.Manager converter = Converter.Manager.Instance;
                
                try
                {
                    // result names the step about to run, so the catch logs the exception against
                    // that step. If AttachActive throws, the first OnUpdate is skipped.
                    result = "Converter.Manager.AttachActive():OnUpdate";
                    converter.AttachActive(OnUpdate);
                    transfer.Output(Transfer.Logging.Level.Information, location + "," + result);

                    result = "OnUpdate";
                    OnUpdate();
                }
                catch (Exception exception)
                {
                    result += ("," + exception.Message);
                    transfer.Output(Transfer.Logging.Level.Error, location + "," + result);
                }
            }

            protected virtual void OnDestroy()
            {
                string location = this.name + ".Active.Template.OnDestroy()";
                string result = "";
                Transfer.Manager transfer = Transfer.Manager.Instance;
                Converter.Manager converter = Converter.Manager.Instance;
                
                try
                {
                    result = "Converter.Manager.DetachActive():OnUpdate";
                    // This passes the same method group, on the same instance, that Awake
                    // attached. The two delegates are therefore equal, which lets the converter
                    // match the earlier registration.
                    converter.DetachActive(OnUpdate);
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
