/*
 * Base for shot views. Awake subscribes the virtual OnClear and OnUpdate to the converter's
 * result-clear and result-update events, then calls OnClear once so the view starts empty.
 * OnDestroy unsubscribes them in reverse order. Subclasses override OnClear and OnUpdate, and
 * overrides of Awake or OnDestroy must call base to keep the subscriptions.
 */
using System;
using UnityEngine;

namespace Form.Shot
{
	public class Template : MonoBehaviour
	{
		#region 場外

		protected virtual void Awake()
		{
			string title = name + ".Shot.Template.Awake()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			Converter.Manager manager_converter = Singleton.Template<Converter.Manager>.Instance;

			try
			{
				postscript = "Converter.Manager.AttachResultClear():OnClear";
				// One try covers all steps, so if an attach throws, the later attach and the
				// initial OnClear are skipped and only the error is logged.
				manager_converter.AttachResultClear(OnClear);
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

				postscript = "Converter.Manager.AttachResultUpdate():OnUpdate";
				manager_converter.AttachResultUpdate(OnUpdate);
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

				postscript = "OnClear()";
				OnClear();
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		protected virtual void OnDestroy()
		{
			string title = name + ".Shot.Template.OnDestroy()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			Converter.Manager manager_converter = Singleton.Template<Converter.Manager>.Instance;

			try
			{
				postscript = "Converter.Manager.DettachResultUpdate():OnUpdate";
				manager_converter.DetachResultUpdate(OnUpdate);
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

				postscript = "Converter.Manager.DetachResultClear():OnClear";
				manager_converter.DetachResultClear(OnClear);
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		/// <summary>
		/// Empty defaults, so a subclass may override just one of the two hooks.
		/// </summary>
		protected virtual void OnClear()
		{
		}

		protected virtual void OnUpdate()
		{
		}

		#endregion
	}
}
