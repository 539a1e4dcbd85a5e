// Stand-in for the Unity engine's Transform: position, rotation and scale relative to the parent,
// and the world values computed through the chain of parents (translation * rotation * scale).
// Enumerating a transform yields its children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition = Vector3.zero;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>World position.</summary>
		public Vector3 position
		{
			get { return (object)_parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		/// <summary>World rotation.</summary>
		public Quaternion rotation
		{
			get { return (object)_parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		/// <summary>The product of the scales up the chain (exact without rotated, non-uniform parents).</summary>
		public Vector3 lossyScale
		{
			get { return (object)_parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		/// <summary>
		/// The parent. Setting it keeps the world position, rotation and scale, as the engine's
		/// "transform.parent = x" does, and updates the active state of the moved objects.
		/// </summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Transform newParent = IsNull(value) ? null : value;
				if (ReferenceEquals(newParent, _parent))
				{
					return;
				}
				for (Transform t = newParent; (object)t != null; t = t._parent)
				{
					if (ReferenceEquals(t, this))
					{
						Debug.LogError("Cannot make " + name + " a child of its own descendant");
						return;
					}
				}
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				if ((object)_parent != null)
				{
					_parent._children.Remove(this);
				}
				_parent = newParent;
				if ((object)newParent != null)
				{
					newParent._children.Add(this);
				}
				position = worldPosition;
				rotation = worldRotation;
				if ((object)newParent != null)
				{
					Vector3 parentScale = newParent.lossyScale;
					_localScale = new Vector3(Divide(worldScale.x, parentScale.x, _localScale.x), Divide(worldScale.y, parentScale.y, _localScale.y), Divide(worldScale.z, parentScale.z, _localScale.z));
				}
				else
				{
					_localScale = worldScale;
				}
				if ((object)newParent != null && newParent._gameObject._isAsset && !_gameObject._isAsset)
				{
					EngineHost.MarkAssetTree(_gameObject);
				}
				EngineHost.SyncTree(_gameObject);
			}
		}

		private static float Divide(float pValue, float pDivisor, float pFallback)
		{
			return pDivisor == 0f ? pFallback : pValue / pDivisor;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t._parent != null)
				{
					t = t._parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public Transform GetChild(int index)
		{
			return _children[index];
		}

		/// <summary>The child with that name (active or not), or the descendant at that "a/b" path.</summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current._children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		/// <summary>Moves along the object's own axes (rotation only, not scale).</summary>
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion turn = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
			{
				_localRotation = _localRotation * turn;
			}
			else
			{
				rotation = turn * rotation;
			}
		}

		/// <summary>Turns angle degrees about the object's own axis.</summary>
		public void Rotate(Vector3 axis, float angle)
		{
			_localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
		}

		/// <summary>A point in this object's space, in world space.</summary>
		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 inParent = _localPosition + _localRotation * Vector3.Scale(_localScale, position);
			return (object)_parent == null ? inParent : _parent.TransformPoint(inParent);
		}

		/// <summary>A world point, in this object's space.</summary>
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 inParent = (object)_parent == null ? position : _parent.InverseTransformPoint(position);
			Vector3 unrotated = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
			return new Vector3(Divide(unrotated.x, _localScale.x, 0f), Divide(unrotated.y, _localScale.y, 0f), Divide(unrotated.z, _localScale.z, 0f));
		}

		public IEnumerator GetEnumerator()
		{
			return _children.ToArray().GetEnumerator();
		}
	}
}
