/*
 * Fills a row of UI frames with the labelled measurements of the current shot. It derives from
 * Form.Shot.Template, which hooks OnClear and OnUpdate to the converter's result events and clears
 * once in Awake. OnClear hides every frame. OnUpdate hides them, fetches the shots, and acts only
 * when exactly one shot exists: it shows each frame whose label maps to a measurement and writes
 * that measurement's name and formatted value into child Text components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Form.Shot
{
	public class Measurement : Template
	{
		#region 変数

		/// <summary>
		/// Frames in list order; index i is paired with label EnumLabel.Left + i, so the list must
		/// follow that enum's order.
		/// </summary>
		[SerializeField]
		public List<GameObject> FrameObjects = new List<GameObject>();

		#endregion

		#region 場外

		protected override void OnClear()
		{
			string title = name + ".Measurement.OnClear()";
			string postscript = "";
			Transfer.Manager manager = Singleton.Template<Transfer.Manager>.Instance;

			try
			{
				postscript = "SetActive():false";
				for (int i = 0; i < FrameObjects.Count; i++)
				{
					FrameObjects[i].SetActive(false);
				}
				manager.Output(Transfer.Logging.Level.Information, title + "," + postscript);
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		protected override void OnUpdate()
		{
			string title = name + ".Measurement.OnUpdate()";
			string postscript = "";
			Transfer.Manager manager = Singleton.Template<Transfer.Manager>.Instance;
			Result.Manager manager_result = Singleton.Template<Result.Manager>.Instance;

			try
			{
				postscript = "SetActive():false";
				for (int i = 0; i < FrameObjects.Count; i++)
				{
					FrameObjects[i].SetActive(false);
				}
				manager.Output(Transfer.Logging.Level.Information, title + "," + postscript);

				postscript = "Result.Manager.Shots()";
				List<Result.Shot> shots = manager_result.Shots();
				manager.Output(Transfer.Logging.Level.Information, title + "," + postscript);

				for (int i = 0; i < FrameObjects.Count; i++)
				{
					// Example: the third frame (i = 2) reads the label two places after Left.
					Result.Shot.EnumLabel category = Result.Shot.EnumLabel.Left + i;
					bool active = false;
					string name = "";
					string value = "--";

					postscript = category.ToString();
					// Runs at most once because every path ends in break, so it works as a block
					// that can be left early; with zero or several shots the frame stays hidden,
					// with an empty name and "--".
					while (shots.Count == 1)
					{
						Result.Shot shot = shots.First().Clone();
						int index_label = shot.Labels.FindIndex(item => item.Key == category);
						if (index_label < 0)
						{
							postscript += ",Missing";
							break;
						}

						// The label holds a measurement key, which is then looked up among the
						// shot's measurements; the measurement's Valid flag is not checked here.
						int measurement_category = shot.Labels[index_label].Value;
						int index = shot.Measurements.FindIndex(item => item.Key == measurement_category);
						if (index < 0)
						{
							postscript += ",Invalid:" + measurement_category.ToString();
							postscript += ",Index:" + index.ToString();
							break;
						}

						active = true;
						name = shot.Measurements[index].Value.Name;
						value = shot.Measurements[index].Value.Format;
						break;
					}
					postscript += ",SetActive():" + active.ToString();
					FrameObjects[i].SetActive(active);

					// A missing child or Text component is skipped silently, so the frame is still
					// toggled and the line is still logged.
					Transform title_transform = FrameObjects[i].transform.Find("タイトル/値");
					if (title_transform != null)
					{
						Text title_text = title_transform.gameObject.GetComponent<Text>();
						if (title_text != null)
						{
							title_text.text = name;
							postscript += ",Name:" + title_text.text;
						}
					}

					Transform value_transform = FrameObjects[i].transform.Find("データ/値");
					if (value_transform != null)
					{
						Text value_text = value_transform.gameObject.GetComponent<Text>();
						if (value_text != null)
						{
							value_text.text = value;
							postscript += ",Value:" + value_text.text;
						}
					}

					Singleton.Template<Transfer.Manager>.Instance.Output(Transfer.Logging.Level.Information, title + "," + postscript);
				}
			}
			catch (Exception e)
			{
				postscript += "," + e.Message;
				manager.Output(Transfer.Logging.Level.Error, title + "," + postscript);
			}
		}

		#endregion
	}
}
