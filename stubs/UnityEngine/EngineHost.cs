// Part of the Unity engine stand-in (no engine counterpart): the control the host program and the
// tests have over the engine - registering scenes and assets, loading scenes, running frames of
// 1/60 s, pausing and quitting the application, setting input and the screen. It also keeps the
// engine's state: the scene's objects in creation order, coroutines, Invokes, the destroy and
// scene-load queues. Single-threaded and deterministic.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		private sealed class PendingInvoke
		{
			public MonoBehaviour Target;
			public string Method;
			public double Due;
			public long Order;
		}

		private sealed class PendingLoad
		{
			public string Name;
			public bool Additive;
			public AsyncOperation Operation;
		}

		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<GameObject> _assetObjects = new List<GameObject>();
		private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<PendingInvoke> _invokes = new List<PendingInvoke>();
		private static readonly List<Object> _destroyQueue = new List<Object>();
		private static readonly List<PendingLoad> _loadQueue = new List<PendingLoad>();
		private static readonly List<GameObject> _pending = new List<GameObject>();
		private static readonly HashSet<GameObject> _pendingSet = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
		private static int _suspendDepth;
		private static long _invokeOrder;
		private static bool _inFrame;
		private static string _dataFolder;

		/// <summary>Frames run so far (the current one while a frame runs).</summary>
		internal static int FrameCount { get; private set; }

		internal static bool InFrame
		{
			get { return _inFrame; }
		}

		/// <summary>Where PlayerPrefs are kept: env GAME_DATA_DIR, else "&lt;current dir&gt;/data".</summary>
		public static string DataFolder
		{
			get
			{
				if (_dataFolder == null)
				{
					// PlayerPrefs live in a folder on disk here, not in the app's Android shared
					// preferences as they do in the engine, so tests can point this at a scratch
					// directory or delete it between runs.
					string fromEnvironment = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					_dataFolder = string.IsNullOrEmpty(fromEnvironment) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : fromEnvironment;
				}
				return _dataFolder;
			}
			set { _dataFolder = value; }
		}

		/// <summary>Host name → "127.0.0.1:port" for WWW; filled from env GAME_HOST_MAP ("name=127.0.0.1:5000;other=...").</summary>
		public static Dictionary<string, string> HostMap { get; } = ReadHostMap();

		public static List<string> OpenedUrls { get; } = new List<string>();

		public static bool QuitRequested { get; internal set; }

		public static int ScreenWidth
		{
			get { return Screen._width; }
			set { Screen._width = value; }
		}

		public static int ScreenHeight
		{
			get { return Screen._height; }
			set { Screen._height = value; }
		}

		private static Dictionary<string, string> ReadHostMap()
		{
			Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string text = Environment.GetEnvironmentVariable("GAME_HOST_MAP");
			if (!string.IsNullOrEmpty(text))
			{
				foreach (string entry in text.Split(';', StringSplitOptions.RemoveEmptyEntries))
				{
					int equals = entry.IndexOf('=');
					if (equals > 0)
					{
						map[entry.Substring(0, equals).Trim()] = entry.Substring(equals + 1).Trim();
					}
				}
			}
			return map;
		}

		/// <summary>The builder runs when the scene of that name is loaded; Awake/OnEnable of what it makes follow when it returns.</summary>
		public static void RegisterScene(string name, Action builder)
		{
			_scenes[name] = builder;
		}

		/// <summary>What Resources.Load(path) returns.</summary>
		public static void RegisterAsset(string path, Object asset)
		{
			_assets[path] = asset;
		}

		/// <summary>
		/// Turns a built object into a prefab asset: out of the scene (no messages, not found by Find or
		/// FindObjectsOfType, kept across scene loads), its active flag kept, ready for Instantiate.
		/// </summary>
		public static void MakeAsset(GameObject go)
		{
			Transform transform = go._transform;
			if ((object)transform._parent != null)
			{
				transform._parent._children.Remove(transform);
				transform._parent = null;
			}
			MarkAssetTree(go);
			_assetObjects.Add(go);
			SyncTree(go);
		}

		internal static void MarkAssetTree(GameObject pObject)
		{
			pObject._isAsset = true;
			_objects.Remove(pObject);
			foreach (Transform child in pObject._transform._children)
			{
				MarkAssetTree(child._gameObject);
			}
		}

		/// <summary>Application.LoadLevel, done now (outside a frame).</summary>
		public static void LoadScene(string name)
		{
			PerformLoad(name, false);
		}

		/// <summary>One frame: Start, Update, coroutines, Invokes, LateUpdate, then destroys and scene loads.</summary>
		public static void Step()
		{
			if (_inFrame)
			{
				return;
			}
			_inFrame = true;
			try
			{
				FrameCount++;
				Time.Advance();
				List<MonoBehaviour> behaviours = CollectBehaviours();
				foreach (MonoBehaviour behaviour in behaviours)
				{
					if (!behaviour._destroyed && behaviour._enabledLive && !behaviour._started)
					{
						behaviour._started = true;
						object result;
						Messages.TryCall(behaviour, "Start", null, out result);
						if (result is IEnumerator routine && !behaviour._destroyed)
						{
							behaviour.StartCoroutine(routine);
						}
					}
				}
				SendToStarted(behaviours, "Update");
				RunCoroutines();
				RunInvokes();
				SendToStarted(behaviours, "LateUpdate");
				ProcessDestroys();
				ProcessLoads();
			}
			finally
			{
				_inFrame = false;
			}
		}

		/// <summary>Frames until that many seconds of simulated real time have passed.</summary>
		public static void Run(float seconds)
		{
			// Unlike the engine, whose frame time follows the device, every Step here is one fixed
			// simulated frame, so the loop counts whole frames and rounds up. The small
			// subtraction keeps an exact multiple from gaining a frame through float error: at
			// 1/60 s, 0.5 s gives 30 frames and 0.51 s gives 31.
			int frames = (int)Math.Ceiling(seconds / Time.FrameStep - 1e-6);
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		public static void SetApplicationPaused(bool paused)
		{
			Broadcast("OnApplicationPause", paused);
		}

		/// <summary>
		/// As on the device: the app is paused, then quits.
		/// </summary>
		public static void Quit()
		{
			// In the engine, Application.Quit ends the player. Here nothing stops: after the two
			// broadcasts, only QuitRequested is set. Objects, coroutines and further Step calls
			// keep working until the host checks the flag and stops stepping.
			Broadcast("OnApplicationPause", true);
			Broadcast("OnApplicationQuit");
			QuitRequested = true;
		}

		/// <summary>
		/// For tests: forgets every object and asset (no messages), the scenes, coroutines, Invokes,
		/// input, opened URLs and the quit flag; time back to 0 and time scale 1; screen, language and
		/// reachability back to their defaults; PlayerPrefs re-read from the file on next use.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in _objects)
			{
				ForgetTree(go);
			}
			foreach (GameObject go in _assetObjects)
			{
				ForgetTree(go);
			}
			foreach (Object asset in _assets.Values)
			{
				if ((object)asset != null)
				{
					asset._destroyed = true;
				}
			}
			_objects.Clear();
			_assetObjects.Clear();
			_scenes.Clear();
			_assets.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_destroyQueue.Clear();
			_loadQueue.Clear();
			_pending.Clear();
			_pendingSet.Clear();
			_suspendDepth = 0;
			_inFrame = false;
			FrameCount = 0;
			OpenedUrls.Clear();
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			PlayerPrefs.DropCache();
		}

		private static void ForgetTree(GameObject pObject)
		{
			pObject._destroyed = true;
			foreach (Component component in pObject._components)
			{
				component._destroyed = true;
				if (component is MonoBehaviour behaviour)
				{
					behaviour._coroutines.Clear();
				}
			}
			foreach (Transform child in pObject._transform._children)
			{
				ForgetTree(child._gameObject);
			}
		}

		/// <summary>The live objects of the loaded scene(s), active or not, in creation order.</summary>
		public static IEnumerable<GameObject> SceneObjects
		{
			get { return _objects.Where(o => !o._destroyed).ToList(); }
		}

		public static void SetAxis(string name, float value)
		{
			Input.SetAxis(name, value);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			Input.SetKey(key, down);
		}

		public static void SetMouseButton(int button, bool down)
		{
			Input.SetMouseButton(button, down);
		}

		public static void SetTouches(params Touch[] touches)
		{
			Input.SetTouches(touches);
		}

		// ---- engine internals ----

		internal static void RegisterObject(GameObject pObject)
		{
			_objects.Add(pObject);
		}

		/// <summary>Live (active, in the scene) objects, creation order.</summary>
		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in _objects)
			{
				if (go.IsLive)
				{
					live.Add(go);
				}
			}
			return live;
		}

		internal static bool TryGetAsset(string pPath, out Object pAsset)
		{
			return _assets.TryGetValue(pPath, out pAsset) && !Object.IsNull(pAsset);
		}

		internal static Object[] FindObjectsOfType(Type pType)
		{
			List<Object> found = new List<Object>();
			if (pType == null)
			{
				return found.ToArray();
			}
			if (typeof(GameObject).IsAssignableFrom(pType) || typeof(Component).IsAssignableFrom(pType))
			{
				foreach (GameObject go in LiveObjects())
				{
					if (pType.IsInstanceOfType(go))
					{
						found.Add(go);
					}
					foreach (Component component in go._components)
					{
						if (pType.IsInstanceOfType(component))
						{
							found.Add(component);
						}
					}
				}
			}
			else
			{
				foreach (Object asset in _assets.Values)
				{
					if (!Object.IsNull(asset) && pType.IsInstanceOfType(asset) && !found.Contains(asset))
					{
						found.Add(asset);
					}
				}
			}
			return found.ToArray();
		}

		// Deferred Awake/OnEnable while a scene builder or Instantiate runs.

		internal static bool IsSuspended
		{
			get { return _suspendDepth > 0; }
		}

		internal static void Suspend()
		{
			_suspendDepth++;
		}

		internal static void Resume()
		{
			_suspendDepth--;
			if (_suspendDepth > 0)
			{
				return;
			}
			_suspendDepth = 0;
			while (_pending.Count > 0)
			{
				// In creation order, as a loaded scene's objects would be.
				GameObject[] batch = _pending.OrderBy(o => o._serial).ToArray();
				_pending.Clear();
				_pendingSet.Clear();
				foreach (GameObject go in batch)
				{
					if (!go._destroyed)
					{
						SyncTree(go);
					}
				}
			}
		}

		internal static void AddPending(GameObject pObject)
		{
			if (_pendingSet.Add(pObject))
			{
				_pending.Add(pObject);
			}
		}

		/// <summary>Sends what the components of the object and its children are due after a change of activity.</summary>
		internal static void SyncTree(GameObject pObject)
		{
			foreach (Component component in pObject._components.ToArray())
			{
				component.Sync();
			}
			foreach (Transform child in pObject._transform._children.ToArray())
			{
				SyncTree(child._gameObject);
			}
		}

		// The frame loop.

		private static List<MonoBehaviour> CollectBehaviours()
		{
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			int count = _objects.Count;
			for (int i = 0; i < count; i++)
			{
				GameObject go = _objects[i];
				if (!go.IsLive)
				{
					continue;
				}
				foreach (Component component in go._components)
				{
					if (component is MonoBehaviour behaviour)
					{
						behaviours.Add(behaviour);
					}
				}
			}
			return behaviours;
		}

		private static void SendToStarted(List<MonoBehaviour> pBehaviours, string pMessage)
		{
			foreach (MonoBehaviour behaviour in pBehaviours)
			{
				if (!behaviour._destroyed && behaviour._enabledLive && behaviour._started)
				{
					Messages.Send(behaviour, pMessage);
				}
			}
		}

		private static void Broadcast(string pMessage, params object[] pArguments)
		{
			foreach (GameObject go in LiveObjects())
			{
				foreach (Component component in go._components.ToArray())
				{
					if (component is MonoBehaviour && component._awakened && !component._destroyed)
					{
						Messages.Send(component, pMessage, pArguments);
					}
				}
			}
		}

		internal static void AddCoroutine(Coroutine pCoroutine)
		{
			_coroutines.Add(pCoroutine);
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine coroutine in _coroutines.ToArray())
			{
				if (coroutine._done)
				{
					continue;
				}
				if (coroutine._owner._destroyed)
				{
					coroutine.Stop();
					continue;
				}
				if (coroutine.IsReady())
				{
					coroutine.Advance();
				}
			}
			_coroutines.RemoveAll(c => c._done);
		}

		internal static void AddInvoke(MonoBehaviour pTarget, string pMethod, float pDelay)
		{
			_invokes.Add(new PendingInvoke { Target = pTarget, Method = pMethod, Due = Time._time + pDelay, Order = _invokeOrder++ });
		}

		internal static void CancelInvokes(MonoBehaviour pTarget, string pMethod)
		{
			_invokes.RemoveAll(i => ReferenceEquals(i.Target, pTarget) && (pMethod == null || i.Method == pMethod));
		}

		private static void RunInvokes()
		{
			double now = Time._time + 1e-9;
			List<PendingInvoke> due = _invokes.Where(i => i.Due <= now).OrderBy(i => i.Due).ThenBy(i => i.Order).ToList();
			foreach (PendingInvoke invoke in due)
			{
				if (!_invokes.Remove(invoke) || invoke.Target._destroyed)
				{
					continue;
				}
				if (!Messages.TryCall(invoke.Target, invoke.Method, null, out object _))
				{
					Debug.LogError("Trying to Invoke method: " + invoke.Target.GetType().Name + "." + invoke.Method + " couldn't be called.");
				}
			}
		}

		// Destroying.

		internal static void QueueDestroy(Object pObject)
		{
			if (Object.IsNull(pObject))
			{
				return;
			}
			GameObject go = pObject as GameObject;
			if ((object)go == null && pObject is Component component)
			{
				go = component._gameObject;
			}
			if ((object)go != null && go._isAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if (pObject is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + pObject.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			_destroyQueue.Add(pObject);
		}

		private static void ProcessDestroys()
		{
			bool removed = false;
			while (_destroyQueue.Count > 0)
			{
				Object target = _destroyQueue[0];
				_destroyQueue.RemoveAt(0);
				if (target._destroyed)
				{
					continue;
				}
				if (target is GameObject go)
				{
					DestroyTree(go);
					removed = true;
				}
				else if (target is Component component)
				{
					DestroyComponent(component);
					component._gameObject._components.Remove(component);
				}
				else
				{
					target._destroyed = true;
				}
			}
			if (removed)
			{
				_objects.RemoveAll(o => o._destroyed);
			}
		}

		/// <summary>OnDisable then OnDestroy for every component of the object and its children, then gone.</summary>
		private static void DestroyTree(GameObject pObject)
		{
			if (pObject._destroyed)
			{
				return;
			}
			foreach (Component component in pObject._components.ToArray())
			{
				DestroyComponent(component);
			}
			foreach (Transform child in pObject._transform._children.ToArray())
			{
				DestroyTree(child._gameObject);
			}
			pObject._destroyed = true;
			Transform parent = pObject._transform._parent;
			if ((object)parent != null && !parent._destroyed)
			{
				parent._children.Remove(pObject._transform);
			}
		}

		private static void DestroyComponent(Component pComponent)
		{
			if (pComponent._destroyed)
			{
				return;
			}
			if (pComponent._enabledLive)
			{
				pComponent._enabledLive = false;
				Messages.Send(pComponent, "OnDisable");
			}
			if (pComponent._awakened)
			{
				Messages.Send(pComponent, "OnDestroy");
			}
			pComponent._destroyed = true;
			if (pComponent is MonoBehaviour behaviour)
			{
				behaviour.StopAllCoroutines();
				CancelInvokes(behaviour, null);
			}
		}

		// Scene loads.

		internal static AsyncOperation QueueLoad(string pName, bool pAdditive, bool pAsync)
		{
			AsyncOperation operation = pAsync ? new AsyncOperation() : null;
			if (!_scenes.ContainsKey(pName))
			{
				Debug.LogError("Level '" + pName + "' couldn't be loaded because it has not been registered.");
				if (operation != null)
				{
					operation.isDone = true;
				}
				return operation;
			}
			_loadQueue.Add(new PendingLoad { Name = pName, Additive = pAdditive, Operation = operation });
			return operation;
		}

		private static void ProcessLoads()
		{
			while (_loadQueue.Count > 0)
			{
				PendingLoad load = _loadQueue[0];
				_loadQueue.RemoveAt(0);
				PerformLoad(load.Name, load.Additive);
				if (load.Operation != null)
				{
					load.Operation.isDone = true;
				}
			}
		}

		private static void PerformLoad(string pName, bool pAdditive)
		{
			Action builder;
			if (!_scenes.TryGetValue(pName, out builder))
			{
				Debug.LogError("Level '" + pName + "' couldn't be loaded because it has not been registered.");
				return;
			}
			if (!pAdditive)
			{
				foreach (GameObject go in _objects.ToArray())
				{
					if (!go._destroyed && (object)go._transform._parent == null && !go._dontDestroyOnLoad)
					{
						DestroyTree(go);
					}
				}
				_objects.RemoveAll(o => o._destroyed);
				Application._loadedLevelName = pName;
			}
			Suspend();
			try
			{
				builder();
			}
			catch (Exception exception)
			{
				Messages.LogException(exception);
			}
			finally
			{
				Resume();
			}
		}
	}
}
