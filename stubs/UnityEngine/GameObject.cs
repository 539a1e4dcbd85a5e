// Stand-in for the Unity engine's GameObject: a named object in the scene with a Transform and
// components, an active flag, component look-ups, messages and the static Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject : Object
	{
		/// <summary>The object a component constructor belongs to (set by AddComponent while it constructs).</summary>
		[ThreadStatic]
		internal static GameObject _constructingFor;

		private static readonly Dictionary<string, Type> _typesByName = new Dictionary<string, Type>();
		private static long _nextSerial;

		/// <summary>Creation order.</summary>
		internal readonly long _serial = _nextSerial++;

		internal readonly List<Component> _components = new List<Component>();
		internal readonly Transform _transform;
		internal bool _activeSelf = true;
		internal bool _isAsset;
		internal bool _dontDestroyOnLoad;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			GameObject previous = _constructingFor;
			_constructingFor = this;
			try
			{
				_transform = new Transform();
			}
			finally
			{
				_constructingFor = previous;
			}
			_transform._gameObject = this;
			_components.Add(_transform);
			EngineHost.RegisterObject(this);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public int layer { get; set; }

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		/// <summary>Active itself and all its parents.</summary>
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; (object)t != null; t = t._parent)
				{
					if (!t._gameObject._activeSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>In the scene (not an asset, not destroyed) and active in the hierarchy: gets messages.</summary>
		internal bool IsLive
		{
			get { return !_destroyed && !_isAsset && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			_activeSelf = value;
			EngineHost.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component; its required components first. Awake/OnEnable follow at once if the object is live.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: a game object has exactly one Transform");
				return null;
			}
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (required._type != null && (object)FindComponent(required._type) == null)
				{
					AddComponent(required._type);
				}
			}
			Component component = CreateComponent(componentType);
			if ((object)component != null)
			{
				component.Sync();
			}
			return component;
		}

		/// <summary>Adds the component class of that simple name, looked up in every loaded assembly.</summary>
		public Component AddComponent(string className)
		{
			Type type = FindComponentType(className);
			if (type == null)
			{
				Debug.LogError("AddComponent: class named '" + className + "' not found");
				return null;
			}
			return AddComponent(type);
		}

		/// <summary>Constructs and attaches a component, without messages.</summary>
		internal Component CreateComponent(Type pType)
		{
			GameObject previous = _constructingFor;
			_constructingFor = this;
			Component component;
			try
			{
				component = (Component)Activator.CreateInstance(pType, true);
			}
			catch (TargetInvocationException exception)
			{
				Messages.LogException(exception.InnerException ?? exception);
				return null;
			}
			finally
			{
				_constructingFor = previous;
			}
			component._gameObject = this;
			_components.Add(component);
			return component;
		}

		private static Type FindComponentType(string pClassName)
		{
			Type found;
			if (_typesByName.TryGetValue(pClassName, out found))
			{
				return found;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException exception)
				{
					types = exception.Types;
				}
				foreach (Type type in types)
				{
					if (type != null && type.Name == pClassName && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
					{
						found = type;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			if (found != null)
			{
				_typesByName[pClassName] = found;
			}
			return found;
		}

		internal Component FindComponent(Type pType)
		{
			foreach (Component component in _components)
			{
				if (pType.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		internal Component FindComponentByName(string pTypeName)
		{
			foreach (Component component in _components)
			{
				for (Type type = component.GetType(); type != null; type = type.BaseType)
				{
					if (type.Name == pTypeName)
					{
						return component;
					}
				}
			}
			return null;
		}

		/// <summary>The first component of type T (or a subclass).</summary>
		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in _components)
			{
				if (component is T found)
				{
					return found;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component component in _components)
			{
				if (component is T match)
				{
					found.Add(match);
				}
			}
			return found.ToArray();
		}

		/// <summary>The first T on this object or its children, depth first, on active objects only.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)FindInChildren(typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			return FindInChildren(type);
		}

		private Component FindInChildren(Type pType)
		{
			if (activeInHierarchy)
			{
				Component own = FindComponent(pType);
				if ((object)own != null)
				{
					return own;
				}
			}
			foreach (Transform child in _transform._children)
			{
				Component found = child._gameObject.FindInChildren(pType);
				if ((object)found != null)
				{
					return found;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return CollectInChildren<T>(false);
		}

		internal T[] CollectInChildren<T>(bool pIncludeInactive) where T : Component
		{
			List<T> found = new List<T>();
			CollectInChildren(found, pIncludeInactive);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> pFound, bool pIncludeInactive) where T : Component
		{
			if (pIncludeInactive || activeInHierarchy)
			{
				foreach (Component component in _components)
				{
					if (component is T match)
					{
						pFound.Add(match);
					}
				}
			}
			foreach (Transform child in _transform._children)
			{
				child._gameObject.CollectInChildren(pFound, pIncludeInactive);
			}
		}

		/// <summary>
		/// Calls the named method (public or not, no arguments) on every script of this object, even
		/// disabled ones; inactive objects get nothing. No receiver is an error, as in the engine.
		/// </summary>
		public void SendMessage(string methodName)
		{
			bool received = false;
			if (!_destroyed && activeInHierarchy)
			{
				foreach (Component component in _components.ToArray())
				{
					if (component is MonoBehaviour && !component._destroyed && Messages.TryCall(component, methodName, null, out object _))
					{
						received = true;
					}
				}
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>The first active scene object with that name, or the object at that "a/b/c" path.</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			bool rootOnly = name.StartsWith("/", StringComparison.Ordinal);
			string path = rootOnly ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject candidate in EngineHost.LiveObjects())
			{
				if (candidate.name != first || (rootOnly && (object)candidate._transform._parent != null))
				{
					continue;
				}
				if (slash < 0)
				{
					return candidate;
				}
				Transform found = candidate._transform.Find(path.Substring(slash + 1));
				if ((object)found != null && found._gameObject.IsLive)
				{
					return found._gameObject;
				}
			}
			return null;
		}
	}
}
