/*
 * Drives a shot display through the global Trajectory.Manager instead of animating a ball itself.
 * On a result update with exactly one shot, OnUpdate copies every measurement into a ShotData,
 * negating side spin for LeftOrigin equipment. It then hands that data to the trajectory manager,
 * shows the frame and places a golf ball instance at the origin. When the manager reports
 * completion, OnComplete fills the left and right objects with carry and run labels. OnClear hides
 * the objects, destroys the ball and calls Initialize on the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Form.Shot
{
	public class TrajectoryOld : Template
	{
		#region 変数

		[SerializeField]
		public GameObject FrameObject;

		[SerializeField]
		public GameObject OriginObject;

		[SerializeField]
		public GameObject MeasurementLeftObject;

		[SerializeField]
		public GameObject MeasurementRightObject;

		[SerializeField]
		public GameObject GolfBallPrefab;

		/// <summary>
		/// Ball instance created in OnUpdate and destroyed in OnClear.
		/// </summary>
		private GameObject _golf_ball_object = null;

		#endregion

		#region 場外

		protected override void Awake()
		{
			string title = name + ".Trajectory.View.Awake()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			global::Trajectory.Manager manager_trajectory = Singleton.Template<global::Trajectory.Manager>.Instance;

			try
			{
				// base.Awake runs the overridden OnClear, so Trajectory.Manager.Initialize is
				// called once before the completion hook is attached.
				base.Awake();

				if (FrameObject != null)
				{
					FrameObject.SetActive(false);
				}

				if (MeasurementLeftObject != null)
				{
					MeasurementLeftObject.SetActive(false);
				}

				if (MeasurementRightObject != null)
				{
					MeasurementRightObject.SetActive(false);
				}

				postscript = "Trajectory.Manager.AttachComplete()";
				manager_trajectory.AttachComplete(OnComplete);
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		protected override void OnDestroy()
		{
			string title = name + ".Trajectory.View.OnDestroy()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			global::Trajectory.Manager manager_trajectory = Singleton.Template<global::Trajectory.Manager>.Instance;

			try
			{
				// The result hooks are removed first, then the completion hook, both inside one
				// try, so a failure in the first step skips the second.
				base.OnDestroy();

				postscript = "Trajectory.Manager.DetachComplete()";
				manager_trajectory.DetachComplete(OnComplete);
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		protected override void OnClear()
		{
			string title = name + ".Trajectory.View.OnClear()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			global::Trajectory.Manager manager_trajectory = Singleton.Template<global::Trajectory.Manager>.Instance;

			try
			{
				if (MeasurementRightObject != null)
				{
					MeasurementRightObject.SetActive(false);
				}

				if (MeasurementLeftObject != null)
				{
					MeasurementLeftObject.SetActive(false);
				}

				if (FrameObject != null)
				{
					FrameObject.SetActive(false);
				}

				if (_golf_ball_object != null)
				{
					Destroy(_golf_ball_object.gameObject);
					_golf_ball_object = null;
				}

				postscript = "Trajectory.Manager.Initialize()";
				// Resets the trajectory manager on every clear of the results, including the
				// initial clear from Awake.
				manager_trajectory.Initialize();
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}

		}

		protected override void OnUpdate()
		{
			string title = name + ".Trajectory.View.OnUpdate()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			Setting.Manager manager_setting = Singleton.Template<Setting.Manager>.Instance;
			Result.Manager manager_result = Singleton.Template<Result.Manager>.Instance;

			try
			{
				Setting.Manager.Configuration configuration = manager_setting.GetConfiguration();

				postscript = "Result.Manager.Shots()";
				List<Result.Shot> shots = manager_result.Shots();
				manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

				// Nothing is done unless exactly one shot is present; the frame and ball stay as
				// they were.
				if (shots.Count == 1)
				{
					global::Trajectory.Manager manager_trajectory = Singleton.Template<global::Trajectory.Manager>.Instance;

					Result.Shot shot = shots.First().Clone();
					global::Trajectory.ShotData data = new global::Trajectory.ShotData();
					foreach (KeyValuePair<int, Result.Measurement> measurement in shot.Measurements)
					{
						// Every measurement goes into data under its own key, whatever its Valid
						// flag.
						data.Measurements[measurement.Key] = measurement.Value.Clone();

						postscript = "LeftOrigin:" + configuration.Equipment.LeftOrigin.ToString();
						// With LeftOrigin only the SideSpin value is negated; example: a side spin
						// of 300 is passed on as -300.
						if (configuration.Equipment.LeftOrigin && (measurement.Key == (int)Result.Measurement.EnumCategory.SideSpin))
						{
							data.Measurements[measurement.Key].Numeric *= -1;
						}
						postscript += ",Measurement:" + measurement.Key.ToString();
						postscript += ",Valid:" + measurement.Value.Valid.ToString();
						postscript += ",Name:" + measurement.Value.Name;
						postscript += ",Format:" + measurement.Value.Format;
						manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
					}

					postscript = "Category:" + shot.ClubCategory.ToString();
					postscript += ",ClubIndexName:" + shot.ClubIndexName;
					postscript += ",ClubPath:" + shot.ShowClubPath.ToString();
					postscript += ",Face:" + shot.ShowFace.ToString();
					postscript += ",Shaft:" + shot.ShowShaft.ToString();
					postscript += ",Logo:" + shot.ShowLogo.ToString();
					postscript += ",Animation:" + shot.ValidAnimation.ToString();
					postscript += ",NiceShot:" + shot.NiceShot.ToString();

					postscript += ",LeftOrigin:" + configuration.Equipment.LeftOrigin.ToString();
					postscript += ",FlipSideUp:" + configuration.Equipment.FlipSideUp.ToString();
					// The data is passed on before the frame and ball are shown; OnComplete later
					// reads the distances back from the manager.
					manager_trajectory.ShotData(data);
					manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

					postscript = "";
					if (FrameObject != null)
					{
						postscript = "FrameObject.SetActive():true";
						FrameObject.SetActive(true);
					}

					// The ball is created only when OriginObject is set.
					if (OriginObject != null)
					{
						postscript += ",GolfBallPrefab.Instantiate()";
						_golf_ball_object = Instantiate(GolfBallPrefab, OriginObject.transform);
						// default for Vector3 is (0, 0, 0), so the ball sits exactly on
						// OriginObject.
						_golf_ball_object.transform.localPosition = default;
					}

					manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
				}
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		/// <summary>
		/// Handler for Trajectory.Manager's completion event. For each side it starts from a
		/// localized caption and the manager's own distance, then replaces them with the shot's
		/// labelled measurement when one is found.
		/// </summary>
		private void OnComplete()
		{
			string title = name + ".Trajectory.View.OnComplete()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			Localization.Manager manager_localization = Singleton.Template<Localization.Manager>.Instance;
			Result.Manager manager_result = Singleton.Template<Result.Manager>.Instance;

			try
			{
				List<Result.Shot> shots = manager_result.Shots();

				Dictionary<int, GameObject> game_objects = new Dictionary<int, GameObject>();
				if (MeasurementLeftObject != null)
				{
					// These category keys only decide which side is which: Carry for the left
					// object, Run for the right.
					game_objects[(int)Result.Measurement.EnumCategory.Carry] = MeasurementLeftObject;
				}
				if (MeasurementRightObject != null)
				{
					game_objects[(int)Result.Measurement.EnumCategory.Run] = MeasurementRightObject;
				}

				global::Trajectory.Manager manager_trajectory = Singleton.Template<global::Trajectory.Manager>.Instance;
				// Called with no argument before Carry() and Run() are read.
				manager_trajectory.ShotData();
				foreach (KeyValuePair<int, GameObject> game_object in game_objects)
				{
					string path_category = "carry";
					float path_value = manager_trajectory.Carry();
					string path_title = "タイトル";
					string path_value_value = "データ";
					if (game_object.Key == (int)Result.Measurement.EnumCategory.Run)
					{
						path_category = "run";
						path_value = manager_trajectory.Run();
					}

					string path_title_value = manager_localization.Acquisition(path_category);
					// Default text for when no labelled measurement is found, with one decimal;
					// example: 150.26 becomes "150.3 M".
					string path_value_format = path_value.ToString("F1") + " M";
					bool shot_active = false;
					// Runs at most once, since each path ends in break. With zero or several
					// shots, or a missing label or measurement, the defaults are written and the
					// object is hidden.
					while (shots.Count == 1)
					{
						Result.Shot shot = shots.First().Clone();

						Result.Shot.EnumLabel label_category = Result.Shot.EnumLabel.TrajectoryLeft;
						if (game_object.Key == (int)Result.Measurement.EnumCategory.Run)
						{
							label_category = Result.Shot.EnumLabel.TrajectoryRight;
						}

						int index_label = shot.Labels.FindIndex(item => item.Key == label_category);
						if (index_label < 0)
						{
							break;
						}

						KeyValuePair<Result.Shot.EnumLabel, int> label = shot.Labels[index_label];
						int measurement_category = label.Value;
						int index = shot.Measurements.FindIndex(item => item.Key == measurement_category);
						if (index < 0)
						{
							break;
						}

						// Found: the object is shown and its caption comes from the measurement,
						// whether or not the value is valid.
						shot_active = true;

						KeyValuePair<int, Result.Measurement> measurement = shot.Measurements[index];
						Result.Measurement measurement_value = measurement.Value;
						path_title_value = measurement_value.Name;
						// A valid measurement supplies its own formatted value; otherwise the
						// distance computed by the trajectory manager is scaled and formatted
						// here.
						if (measurement_value.Valid)
						{
							path_value_format = measurement_value.Format;
							break;
						}

						// Example: a manager distance of 10 with Coefficient 2 and Digits 1 gives
						// "20.0", followed by a space and the unit when one is set.
						float value = path_value * measurement_value.Coefficient;
						path_value_format = value.ToString("F" + measurement_value.Digits.ToString());
						if (string.IsNullOrEmpty(measurement_value.Unit))
						{
							break;
						}

						path_value_format += " " + measurement_value.Unit;

						break;
					}

					Transform path_title_transform = game_object.Value.transform.Find(path_title);
					if (path_title_transform != null)
					{
						TextMesh path_title_textmesh = path_title_transform.gameObject.GetComponent<TextMesh>();
						if (path_title_textmesh != null)
						{
							path_title_textmesh.text = path_title_value;
						}
					}

					Transform path_value_transform = game_object.Value.transform.Find(path_value_value);
					if (path_value_transform != null)
					{
						TextMesh path_value_textmesh = path_value_transform.gameObject.GetComponent<TextMesh>();
						if (path_value_textmesh != null)
						{
							path_value_textmesh.text = path_value_format;
						}
					}

					// The text is written even when the object is then hidden.
					game_object.Value.SetActive(shot_active);
				}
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
