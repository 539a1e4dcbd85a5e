// Stand-in for the Unity engine's Component: something attached to a GameObject. Also keeps the
// engine's life-cycle state of the component (awakened, enabled, started) and sends the Awake /
// OnEnable / OnDisable messages when its object's activity changes.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		/// <summary>Awake has been sent (or, for engine components, would have been).</summary>
		internal bool _awakened;

		/// <summary>OnEnable has been sent and OnDisable not since.</summary>
		internal bool _enabledLive;

		/// <summary>Start has been sent.</summary>
		internal bool _started;

		public Component()
		{
			// AddComponent names the owner before it constructs, so constructors may already use it.
			_gameObject = GameObject._constructingFor;
		}

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return (object)_gameObject == null ? null : _gameObject._transform; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		internal override string GetName()
		{
			return (object)_gameObject == null ? base.GetName() : _gameObject.name;
		}

		internal override void SetName(string pName)
		{
			if ((object)_gameObject == null)
			{
				base.SetName(pName);
			}
			else
			{
				_gameObject.name = pName;
			}
		}

		public T GetComponent<T>() where T : Component
		{
			return _gameObject.GetComponent<T>();
		}

		/// <summary>The first component whose class (or a base class) has that simple name.</summary>
		public Component GetComponent(string type)
		{
			return _gameObject.FindComponentByName(type);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return _gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return _gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return _gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return _gameObject.CollectInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			_gameObject.SendMessage(methodName);
		}

		/// <summary>Whether the component itself is switched on (Behaviour.enabled); plain components always are.</summary>
		internal virtual bool IsEnabledFlag
		{
			get { return true; }
		}

		/// <summary>
		/// Brings the sent messages in line with the object's state: Awake when its object is first
		/// live, OnEnable/OnDisable as it becomes live or not. While a scene builder or Instantiate runs,
		/// Awake and OnEnable wait until it finishes; OnDisable never waits. Deactivation stops coroutines.
		/// </summary>
		internal void Sync()
		{
			if (_destroyed || (object)_gameObject == null)
			{
				return;
			}
			if (!_gameObject.IsLive)
			{
				if (_enabledLive)
				{
					_enabledLive = false;
					Messages.Send(this, "OnDisable");
				}
				if (this is MonoBehaviour behaviour && !_gameObject.activeInHierarchy)
				{
					behaviour.StopAllCoroutines();
				}
				return;
			}
			if (!IsEnabledFlag && _enabledLive)
			{
				_enabledLive = false;
				Messages.Send(this, "OnDisable");
				return;
			}
			if (_awakened && (_enabledLive || !IsEnabledFlag))
			{
				return;
			}
			if (EngineHost.IsSuspended)
			{
				EngineHost.AddPending(_gameObject);
				return;
			}
			if (!_awakened)
			{
				_awakened = true;
				Messages.Send(this, "Awake");
			}
			if (!_destroyed && _gameObject.IsLive && IsEnabledFlag && !_enabledLive)
			{
				_enabledLive = true;
				Messages.Send(this, "OnEnable");
			}
		}
	}
}
