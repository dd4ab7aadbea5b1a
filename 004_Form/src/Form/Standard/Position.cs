/*
 * Moves this object to the centre of the current standard each time the converter reports one, and
 * once at Awake through the base class.
 */
using System;
using UnityEngine;

namespace Form.Standard
{
	public class Position : Template
	{
		protected override void OnUpdate()
		{
			string title = name + ".Position.OnUpdate()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			Result.Manager manager_result = Singleton.Template<Result.Manager>.Instance;

			try
			{
				Result.Standard standard = manager_result.GetStandard();
				// Height is forced to 0, so only X and Z follow the standard's centre; example:
				// centre (1.5, 0.8, -2) gives local position (1.5, 0, -2).
				standard.Center.Y = 0;

				postscript = "transform.localPosition:" + standard.Center.X.ToString();
				postscript += "," + standard.Center.Y.ToString();
				postscript += "," + standard.Center.Z.ToString();
				transform.localPosition = new Vector3((float)standard.Center.X, (float)standard.Center.Y, (float)standard.Center.Z);
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}
	}
}
