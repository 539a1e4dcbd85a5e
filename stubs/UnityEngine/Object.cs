// Stand-in for the Unity engine's Object: the base of everything the engine owns (game objects,
// components, assets). A destroyed object compares equal to null and converts to false, as in the
// engine; Destroy takes effect at the end of the frame.
using System;

namespace UnityEngine
{
	public class Object
	{
		private string _name;

		/// <summary>Set once the engine has really destroyed the object (end of frame).</summary>
		internal bool _destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return _name;
		}

		internal virtual void SetName(string pName)
		{
			_name = pName;
		}

		/// <summary>True for a null reference and for a destroyed object.</summary>
		internal static bool IsNull(Object pObject)
		{
			return (object)pObject == null || pObject._destroyed;
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		/// <summary>Removes a game object, a component or an asset at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			EngineHost.QueueDestroy(obj);
		}

		/// <summary>Keeps the (root) game object alive when a new scene is loaded.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component component)
			{
				go = component._gameObject;
			}
			if ((object)go != null)
			{
				go._dontDestroyOnLoad = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return InstanceCopier.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return InstanceCopier.Instantiate(original, true, position, rotation);
		}

		/// <summary>Every live object of that type: components and game objects of active scene objects, else assets.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			return EngineHost.FindObjectsOfType(type);
		}

		/// <summary>A shallow copy, for assets that are copied as a whole (materials, meshes).</summary>
		internal Object CloneShallow()
		{
			return (Object)MemberwiseClone();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}
}
