// Host example: Unity's part for ProjectorManager and no more. The Unity player would load the
// StartUp asset and the scene; here Main enables the StartUp asset, creates one GameObject for
// each of the projector's components with the child objects and inspector fields their code looks
// up or instantiates, and runs the stand-in's player loop (stubs/UnityEngine) until
// Application.Quit. No scene file is written.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Program
	{
		public static void Main()
		{
			Player.Install();
			Scene();
			Player.Run();
		}

		/// <summary>
		/// Enables the StartUp asset, then creates the scene; returns its GameObjects by name.
		/// </summary>
		public static Dictionary<string, GameObject> Scene()
		{
			ScriptableObject.CreateInstance<StartUp>();

			var scene = new Dictionary<string, GameObject>();
			// As in the engine, inspector fields are set before the component's Awake.
			T Add<T>(string name, Action<T> fields = null) where T : MonoBehaviour, new()
			{
				var gameObject = new GameObject(name);
				gameObject.SetActive(false);
				T component = gameObject.AddComponent<T>();
				fields?.Invoke(component);
				gameObject.SetActive(true);
				scene[name] = gameObject;
				return component;
			}

			Add<Form.Position.Main>("Main Camera", c => { c.gameObject.AddComponent<Camera>(); c.Move = true; });
			Add<Form.Position.Measurement>("Measurement Camera", c => { c.gameObject.AddComponent<Camera>(); c.Move = true; });
			Add<Form.Position.Trajectory>("Trajectory Camera", c => { c.gameObject.AddComponent<Camera>(); c.Move = true; });
			Add<Form.Position.Template>("Position");
			Add<Form.Calibration.Rotation>("Calibration");
			Add<Form.FlipSideUp.Rotation>("FlipSideUp Rotation", c => c.ReverseZ = 180);
			Add<Form.FlipSideUp.Scaling>("FlipSideUp Scaling", c => c.ReverseX = -1);
			Add<Form.Scale.Template>("Scale");
			Add<Form.Origin.Rotation>("Origin Rotation", c => c.LeftOriginY = 180);
			Add<Form.Origin.Scaling>("Origin Scaling", c => c.LeftOriginX = -1);
			Add<Form.Arrangement.Driver>("Driver");
			Add<Form.Arrangement.Iron>("Iron");
			Add<Form.Active.Arrangement>("Arrangement");
			Add<Form.Active.BallDetection>("BallDetection");
			Add<Form.Active.BallWait>("BallWait");
			Add<Form.Active.Logo>("Logo");
			Add<Form.Active.Measurement>("Measurement");
			Add<Form.Active.NiceShot>("NiceShot");
			Add<Form.Active.Preview>("Preview");
			Add<Form.Active.Standard>("Standard");
			Add<Form.Active.Trajectory>("Trajectory");
			Add<Form.Standard.Position>("Standard Position");
			Add<Form.Standard.Rotation>("Standard Rotation", c => { c.RightOriginY = 1; c.LeftOriginY = -1; });

			Add<Form.Shot.Measurement>("Shot Measurement", c =>
			{
				foreach (string name in new[] { "Left", "Center", "Right" })
				{
					GameObject frame = Child(c.gameObject, name);
					Child(frame, "タイトル", "値").AddComponent<Text>();
					Child(frame, "データ", "値").AddComponent<Text>();
					c.FrameObjects.Add(frame);
				}
			});
			Add<Form.Shot.Trajectory>("Shot Trajectory", c =>
			{
				c.FrameObject = Child(c.gameObject, "Frame");
				c.OriginObject = Child(c.gameObject, "Origin");
				c.MeasurementLeftObject = Panel(c.gameObject, "TrajectoryLeft");
				c.MeasurementRightObject = Panel(c.gameObject, "TrajectoryRight");
				c.BallObject = Prefab("Ball", typeof(MeshRenderer));
			});
			Add<Form.Shot.TrajectoryOld>("Shot TrajectoryOld", c =>
			{
				c.FrameObject = Child(c.gameObject, "Frame");
				c.OriginObject = Child(c.gameObject, "Origin");
				c.MeasurementLeftObject = Panel(c.gameObject, "TrajectoryLeft");
				c.MeasurementRightObject = Panel(c.gameObject, "TrajectoryRight");
				c.GolfBallPrefab = GolfBall();
				// The ground the ball lands on: a box whose top lies a ball radius below the origin.
				GameObject ground = Child(c.gameObject, "背景");
				ground.transform.localPosition = new Vector3(0, -0.5f - 0.02135f, 0);
				ground.AddComponent<BoxCollider>().size = new Vector3(2000, 1, 2000);
			});
			Add<Form.Shot.Animation>("Shot Animation", c =>
			{
				c.masterLineRendererPrefabBallPath = Path("Ball Path");
				c.masterLineRendererPrefabFacePath = Path("Face Path");
				c.lineRendererPrefab = Path("Path");
				c.masterGameObjectPrefabBall = Prefab("Ball", typeof(MeshRenderer));
				c.masterGameObjectPrefabFace = Prefab("Face", typeof(LineRenderer));
				c.masterGameObjectPrefabDriver = Prefab("Driver", typeof(MeshRenderer));
				c.masterGameObjectPrefabIron = Prefab("Iron", typeof(MeshRenderer));
				c.masterGameObjectPrefabMaxSpeed = Prefab("Max Speed", typeof(MeshRenderer));
			});

			Add<EcoMode>("EcoMode", c => Child(c.gameObject, "Text_EcoMode").SetActive(false));
			Add<Emergency>("Emergency", c => c.gameObject.AddComponent<Text>());
			Add<global::Scene.Monitor>("Monitor");
			Add<global::Scene.Quit>("Quit");
			return scene;
		}

		/// <summary>
		/// Creates the chain of children named by names under parent; returns the last.
		/// </summary>
		private static GameObject Child(GameObject parent, params string[] names)
		{
			foreach (string name in names)
			{
				var child = new GameObject(name);
				child.transform.SetParent(parent.transform, false);
				parent = child;
			}
			return parent;
		}

		/// <summary>
		/// A trajectory panel: title and value as TextMesh.
		/// </summary>
		private static GameObject Panel(GameObject parent, string name)
		{
			GameObject panel = Child(parent, name);
			Child(panel, "タイトル").AddComponent<TextMesh>();
			Child(panel, "データ").AddComponent<TextMesh>();
			return panel;
		}

		/// <summary>
		/// A prefab asset with one renderer on a child, as a model is.
		/// </summary>
		private static GameObject Prefab(string name, Type renderer)
		{
			GameObject prefab = Player.Asset(new GameObject(name));
			GameObject model = Child(prefab, "Model");
			if (renderer == typeof(LineRenderer))
			{
				model.AddComponent<LineRenderer>();
			}
			else
			{
				model.AddComponent<MeshRenderer>();
			}
			return prefab;
		}

		/// <summary>
		/// The golf ball prefab of the simulated trajectory: a sphere of diameter 1 scaled to 42.7 mm, of
		/// 45.9 g, with its trail and the Trajectory scripts (Physics first: Ball's Start uses its handles).
		/// </summary>
		private static GameObject GolfBall()
		{
			GameObject ball = Player.Asset(new GameObject("Golf Ball"));
			ball.transform.localScale = Vector3.one * 0.0427f;
			ball.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, Vector3.one);
			ball.AddComponent<SphereCollider>();
			ball.AddComponent<Rigidbody>().mass = 0.0459f;
			ball.AddComponent<TrailRenderer>();
			ball.AddComponent<Trajectory.Physics>();
			ball.AddComponent<Trajectory.Ball>();
			return ball;
		}

		/// <summary>
		/// A path prefab: a LineRenderer with no points yet.
		/// </summary>
		private static LineRenderer Path(string name)
		{
			LineRenderer path = Player.Asset(new GameObject(name)).AddComponent<LineRenderer>();
			path.positionCount = 0;
			return path;
		}
	}
}
