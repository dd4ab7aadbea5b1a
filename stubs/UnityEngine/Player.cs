// Stand-in for the Unity player: the engine's part that runs scripts (the player loop with its
// SynchronizationContext, Update, FixedUpdate, coroutines, end-of-frame destruction), Time,
// Application, Debug, JsonUtility and SceneManager. It is not the Unity engine and renders nothing.
// Player is the stand-in's own entry point: a host installs it on its main thread and runs it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public static class Player
	{
		private sealed class Context : SynchronizationContext
		{
			public override void Post(SendOrPostCallback callback, object state) => _posted.Enqueue(() => callback(state));

			public override void Send(SendOrPostCallback callback, object state)
			{
				using (var done = new ManualResetEventSlim())
				{
					Post(s => { try { callback(s); } finally { done.Set(); } }, state);
					done.Wait();
				}
			}
		}

		private sealed class Routine
		{
			public MonoBehaviour Owner;
			public IEnumerator Body;
			public object Wait;
			public float Until;
		}

		private static readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<Object> _destroy = new List<Object>();
		private static readonly List<Routine> _routines = new List<Routine>();
		internal static volatile bool _quit;

		/// <summary>The loop's SynchronizationContext; what is posted to it runs on the loop.</summary>
		public static SynchronizationContext SynchronizationContext { get; } = new Context();

		/// <summary>Marks a GameObject as a prefab asset: it is not in the scene and gets no messages.</summary>
		public static GameObject Asset(GameObject gameObject)
		{
			gameObject._asset = true;
			return gameObject;
		}

		/// <summary>Makes the calling thread the player's main thread, as the engine is at load.</summary>
		public static void Install() => SynchronizationContext.SetSynchronizationContext(SynchronizationContext);

		/// <summary>Runs frames at about 60 per second until Application.Quit.</summary>
		public static void Run()
		{
			Install();
			var clock = System.Diagnostics.Stopwatch.StartNew();
			float last = 0;
			while (!_quit)
			{
				float now = (float)clock.Elapsed.TotalSeconds;
				Step(now - last);
				last = now;
				Thread.Sleep(16);
			}
			foreach (GameObject gameObject in Scene())
			{
				Destroy(gameObject);
			}
			EndOfFrame();
		}

		/// <summary>One frame: fixed steps, posted work, Start and Update, coroutines, tweens, destruction.</summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour behaviour in Behaviours())
				{
					behaviour.Message("FixedUpdate");
				}
				Rigidbody.Simulate(Time.fixedDeltaTime);
				Resume(routine => routine.Wait is WaitForFixedUpdate);
			}
			while (_posted.TryDequeue(out Action action))
			{
				try
				{
					action();
				}
				catch (Exception exception)
				{
					Debug.LogError(exception);
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (!behaviour._started)
				{
					behaviour._started = true;
					behaviour.Message("Start");
				}
				behaviour.Message("Update");
			}
			Resume(routine => routine.Wait == null || (routine.Wait is WaitForSeconds && routine.Until <= Time.time));
			DG.Tweening.DOTween.Update(deltaTime);
			EndOfFrame();
		}

		internal static void Register(GameObject gameObject) => _objects.Add(gameObject);

		internal static void Destroy(Object obj) => _destroy.Add(obj);

		private static IEnumerable<GameObject> Scene() => _objects.Where(o => o.InScene).ToList();

		private static List<MonoBehaviour> Behaviours() =>
			Scene().Where(o => o.activeInHierarchy).SelectMany(o => o._components.OfType<MonoBehaviour>())
				.Where(b => b._awoken && b.enabled).ToList();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var routine = new Routine { Owner = owner, Body = body };
			if (Advance(routine))
			{
				_routines.Add(routine);
			}
			return new Coroutine();
		}

		internal static void StopCoroutines(MonoBehaviour owner) => _routines.RemoveAll(routine => routine.Owner == owner);

		/// <summary>Runs the routine to its next yield; false when it has ended.</summary>
		private static bool Advance(Routine routine)
		{
			if (!routine.Body.MoveNext())
			{
				return false;
			}
			routine.Wait = routine.Body.Current;
			if (routine.Wait is WaitForSeconds wait)
			{
				routine.Until = Time.time + wait.Seconds;
			}
			return true;
		}

		private static void Resume(Func<Routine, bool> ready)
		{
			foreach (Routine routine in _routines.ToList())
			{
				if (routine.Owner == null || !routine.Owner.gameObject.activeInHierarchy)
				{
					_routines.Remove(routine);
				}
				else if (ready(routine) && !Advance(routine))
				{
					_routines.Remove(routine);
				}
			}
		}

		private static void EndOfFrame()
		{
			List<Object> destroy = _destroy.ToList();
			_destroy.Clear();
			foreach (Object obj in destroy)
			{
				if (obj is GameObject gameObject)
				{
					Destroyed(gameObject);
					gameObject.transform.parent?._children.Remove(gameObject.transform);
				}
				else if (obj is Component component)
				{
					if (!(component is Transform))
					{
						Destroyed(component);
						component.gameObject._components.Remove(component);
					}
				}
				else
				{
					obj._destroyed = true;
				}
			}
		}

		private static void Destroyed(GameObject gameObject)
		{
			if (gameObject._destroyed)
			{
				return;
			}
			foreach (Transform child in gameObject.transform._children.ToList())
			{
				Destroyed(child.gameObject);
			}
			foreach (Component component in gameObject._components)
			{
				Destroyed(component);
			}
			gameObject._destroyed = true;
			_objects.Remove(gameObject);
		}

		private static void Destroyed(Component component)
		{
			if (component is MonoBehaviour behaviour && behaviour._awoken && !behaviour._destroyed)
			{
				behaviour.Message("OnDestroy");
			}
			component._destroyed = true;
		}
	}

	public sealed class Coroutine { }

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public static class Application
	{
		/// <summary>The StreamingAssets folder beside the program.</summary>
		public static string streamingAssetsPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets");

		public static bool runInBackground { get; set; }

		/// <summary>Ends the player loop after the current frame.</summary>
		public static void Quit() => Player._quit = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public static class JsonUtility
	{
		/// <summary>Reads JSON into the public fields of a [Serializable] class.</summary>
		public static T FromJson<T>(string json)
		{
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
			{
				return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		private static Scene _active;

		/// <summary>No scene exists in the stand-in: the load records the scene's name.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			_active = new Scene { name = sceneName };
			return new AsyncOperation();
		}

		public static Scene GetActiveScene() => _active;
	}
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction { }
}
