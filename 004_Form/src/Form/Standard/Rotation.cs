/*
 * Rotates this object to the standard's Euler angles whenever the converter reports a standard,
 * scaling the Y angle by a factor chosen by the equipment's origin side.
 */
using System;
using UnityEngine;

namespace Form.Standard
{
	public class Rotation : Template
	{
		#region 変数

		/// <summary>
		/// Factors applied to the standard's Y angle; Equipment.LeftOrigin decides which one is
		/// used.
		/// </summary>
		[SerializeField]
		public float RightOriginY;

		[SerializeField]
		public float LeftOriginY;

		#endregion

		#region 場外

		protected override void OnUpdate()
		{
			string title = name + ".Rotation.OnUpdate()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			Setting.Manager manager_setting = Singleton.Template<Setting.Manager>.Instance;
			Result.Manager manager_result = Singleton.Template<Result.Manager>.Instance;

			try
			{
				Setting.Manager.Configuration configuration = manager_setting.GetConfiguration();

				Result.Standard standard = manager_result.GetStandard();

				postscript = "LeftOrigin:" + configuration.Equipment.LeftOrigin.ToString();
				// Example: a Y angle of 30 with RightOriginY set to -1 becomes -30; X and Z are
				// used unchanged.
				if (configuration.Equipment.LeftOrigin)
				{
					standard.Degree.Y *= LeftOriginY;
				}
				else
				{
					standard.Degree.Y *= RightOriginY;
				}

				postscript += ",transform.localRotation:";
				postscript += standard.Degree.X.ToString();
				postscript += "," + standard.Degree.Y.ToString();
				postscript += "," + standard.Degree.Z.ToString();
				// The angles are in degrees, as Quaternion.Euler expects.
				transform.localRotation = Quaternion.Euler((float)standard.Degree.X, (float)standard.Degree.Y, (float)standard.Degree.Z);
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		#endregion
	}
}
