/*
 * Base for views that follow the standard. Awake subscribes the virtual OnUpdate to the
 * converter's standard event and calls it once, so the view matches the current standard from the
 * start. OnDestroy unsubscribes it.
 */
using System;
using UnityEngine;

namespace Form.Standard
{
	public class Template : MonoBehaviour
	{
		#region 場外

		protected virtual void Awake()
		{
			string title = name + ".Standard.Template.Awake()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			Converter.Manager manager_converter = Singleton.Template<Converter.Manager>.Instance;

			try
			{
				postscript = "Converter.Manager.AttachStandard():OnUpdate";
				manager_converter.AttachStandard(OnUpdate);
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

				postscript = "OnUpdate";
				// Runs at once so the view does not wait for the next standard event; unlike the
				// attach step, this call is not logged on success.
				OnUpdate();
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		protected virtual void OnDestroy()
		{
			string title = name + ".Standard.Template.OnDestroy()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			Converter.Manager manager_converter = Singleton.Template<Converter.Manager>.Instance;

			try
			{
				postscript = "Converter.Manager.DetachStandard():OnUpdate";
				manager_converter.DetachStandard(OnUpdate);
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		/// <summary>
		/// Empty by default; subclasses such as Position and Rotation apply the standard here.
		/// </summary>
		protected virtual void OnUpdate()
		{
		}

		#endregion
	}
}
