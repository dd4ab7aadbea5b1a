/*
 * Animates a ball along the current shot's trajectory and shows two labelled measurements beside
 * it. On a result update, OnUpdate shows the frame, replaces any previous ball with a new instance
 * under OriginObject, and restarts the Moving coroutine. Moving fills the left and right
 * measurement objects, then steps the ball through the trajectory points with waits taken from
 * their time keys. OnClear hides the objects and destroys the ball. The _ball field is the state
 * shared by OnUpdate, OnClear and Moving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Form.Shot
{
	public class Trajectory : Template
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
		public GameObject BallObject;

		/// <summary>
		/// Ball instance now on screen; null after a clear, or when BallObject or OriginObject is
		/// unset.
		/// </summary>
		private GameObject _ball = null;

		#endregion

		#region 場外

		protected override void Awake()
		{
			string title = name + ".Trajectory.Awake()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;

			try
			{
				// base.Awake already runs the overridden OnClear, which hides these objects too;
				// the explicit calls below repeat that.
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
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		protected override void OnDestroy()
		{
			string title = name + ".Trajectory.OnDestroy()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;

			try
			{
				base.OnDestroy();
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		/// <summary>
		/// Works in two phases: it fills the measurement labels inside one try, then moves the
		/// ball. The ball loop wraps each step in its own try because C# does not allow yield
		/// return inside a try block that has a catch clause.
		/// </summary>
		private IEnumerator Moving()
		{
			string title = name + ".Trajectory.Moving()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;
			Localization.Manager manager_localization = Singleton.Template<Localization.Manager>.Instance;
			Setting.Manager manager_setting = Singleton.Template<Setting.Manager>.Instance;
			Result.Manager manager_result = Singleton.Template<Result.Manager>.Instance;

			Result.Shot shot = null;
			// X is always mirrored, and Z is mirrored too when the equipment is set to LeftOrigin.
			// Example: a point at X 2, Z 5 becomes local (-2, y, 5), or (-2, y, -5) with
			// LeftOrigin.
			float direction_x = -1.0f;
			float direction_z = 1.0f;

			try
			{
				if (manager_setting.GetConfiguration().Equipment.LeftOrigin)
				{
					direction_z = -1.0f;
				}

				List<Result.Shot> shots = manager_result.Shots();
				// With zero or several shots, shot stays null: both labels are hidden and the ball
				// does not move.
				if (shots.Count == 1)
				{
					shot = shots.First().Clone();
				}

				Dictionary<Result.Shot.EnumLabel, GameObject> game_objects = new Dictionary<Result.Shot.EnumLabel, GameObject>();
				// Only assigned objects take part; an unset side is neither filled nor toggled.
				if (MeasurementLeftObject != null)
				{
					game_objects[Result.Shot.EnumLabel.TrajectoryLeft] = MeasurementLeftObject;
				}
				if (MeasurementRightObject != null)
				{
					game_objects[Result.Shot.EnumLabel.TrajectoryRight] = MeasurementRightObject;
				}
				foreach (KeyValuePair<Result.Shot.EnumLabel, GameObject> game_object in game_objects)
				{
					string path_title = "タイトル";
					string path_value = "データ";
					bool shot_active = false;

					if (shot != null)
					{
						int index_label = shot.Labels.FindIndex(item => item.Key == game_object.Key);
						if (index_label >= 0)
						{
							int measurement_label = shot.Labels[index_label].Value;
							int index = shot.Measurements.FindIndex(item => item.Key == measurement_label);
							if (index >= 0)
							{
								Result.Measurement measurement = shot.Measurements[index].Value;
								// An entry is shown only when its Valid flag is set; otherwise the
								// object is hidden.
								if (measurement.Valid)
								{
									postscript = "Measurement:" + game_object.Key.ToString();
									postscript += ",Name:" + measurement.Name;
									postscript += ",Value:" + measurement.Format;
									manager_transfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

									shot_active = true;

									Transform path_title_transform = game_object.Value.transform.Find(path_title);
									if (path_title_transform != null)
									{
										TextMesh path_title_textmesh = path_title_transform.gameObject.GetComponent<TextMesh>();
										if (path_title_textmesh != null)
										{
											path_title_textmesh.text = measurement.Name;
										}
									}

									Transform path_value_transform = game_object.Value.transform.Find(path_value);
									if (path_value_transform != null)
									{
										TextMesh path_value_textmesh = path_value_transform.gameObject.GetComponent<TextMesh>();
										if (path_value_textmesh != null)
										{
											path_value_textmesh.text = measurement.Format;
										}
									}
								}
							}
						}
					}

					// Hidden unless every lookup above succeeded and the measurement was valid.
					game_object.Value.SetActive(shot_active);
				}
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}

			if (shot != null)
			{
				float last_elapsed = 0.0f;
				float delay = 0.0f;
				foreach (KeyValuePair<double, Result.Ball> ball in shot.Trajectory.Balls)
				{
					// Each wait is the key gap from the previous point to this one; keys 0, 0.1,
					// 0.3 give waits 0, 0.1, 0.2.
					delay = (float)(ball.Key - last_elapsed);
					last_elapsed = (float)ball.Key;
					yield return new WaitForSeconds(delay);
					try
					{
						// OnClear may have destroyed the ball while this coroutine was waiting; in
						// that case each remaining step only waits.
						if (_ball != null)
						{
							postscript = "Ball:" + ball.Value.Location.X.ToString();
							postscript += "," + ball.Value.Location.Y.ToString();
							postscript += "," + ball.Value.Location.Z.ToString();
							// The ball keeps its current local Y, set from OriginObject in
							// OnUpdate; only X and Z follow the trajectory point.
							_ball.transform.localPosition = new Vector3((float)ball.Value.Location.X * direction_x, _ball.transform.localPosition.y, (float)ball.Value.Location.Z * direction_z);
							manager_transfer.Output(Transfer.Logging.Level.Debug, title + "," + postscript);
						}
					}
					catch (Exception e)
					{
						postscript += "," + e.Message;
						manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
					}
				}
			}
		}

		protected override void OnClear()
		{
			string title = name + ".Trajectory.OnClear()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;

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

				// Destroy takes effect at the end of the frame, so the field is nulled now, which
				// stops Moving and later calls from using the ball.
				if (_ball != null)
				{
					Destroy(_ball.gameObject);
					_ball = null;
				}
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager_transfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}

		}

		protected override void OnUpdate()
		{
			string title = name + ".Trajectory.OnUpdate()";
			string postscript = "";
			Transfer.Manager manager_transfer = Singleton.Template<Transfer.Manager>.Instance;

			try
			{
				if (FrameObject != null)
				{
					postscript = "FrameObject.SetActive():true";
					FrameObject.SetActive(true);
				}

				// Any previous ball is removed first, so only one ball is kept per update.
				if (_ball != null)
				{
					Destroy(_ball.gameObject);
					_ball = null;
				}

				if ((BallObject != null) && (OriginObject != null))
				{
					postscript += ",Ball.Instantiate()";
					_ball = Instantiate(BallObject, OriginObject.transform);
					// Placed at X and Z 0 inside OriginObject, with a local Y copied from
					// OriginObject's own local Y.
					_ball.transform.localPosition = new Vector3(0, OriginObject.transform.localPosition.y, 0);
				}

				postscript = "StartCoroutine():Moving()";
				// The previous flight stops, so only this one moves the new ball.
				StopAllCoroutines();
				// Moving is started even when no ball was created; then it only fills the labels.
				StartCoroutine(Moving());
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
