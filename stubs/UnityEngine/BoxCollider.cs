// Stand-in for the Unity engine's BoxCollider: a box (centre and size in the object's own space)
// that rays hit for real, through the object's position, rotation and scale.
using System;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		[SerializeField]
		private Vector3 _size = Vector3.one;

		[SerializeField]
		private Vector3 _center = Vector3.zero;

		public Vector3 size
		{
			get { return _size; }
			set { _size = value; }
		}

		public Vector3 center
		{
			get { return _center; }
			set { _center = value; }
		}

		/// <summary>Slab test in the box's local space; a ray starting inside the box does not hit it.</summary>
		internal override bool Intersect(Ray pRay, float pMaxDistance, out RaycastHit pHit)
		{
			pHit = new RaycastHit();
			Transform t = transform;
			Vector3 origin = t.InverseTransformPoint(pRay.origin);
			// One world unit along the ray, in local space, so the ray parameter stays the world distance.
			Vector3 step = t.InverseTransformPoint(pRay.origin + pRay.direction) - origin;
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { step.x, step.y, step.z };
			float[] c = { _center.x, _center.y, _center.z };
			float[] h = { Math.Abs(_size.x) * 0.5f, Math.Abs(_size.y) * 0.5f, Math.Abs(_size.z) * 0.5f };
			double enter = double.NegativeInfinity;
			double exit = double.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				double min = c[axis] - h[axis];
				double max = c[axis] + h[axis];
				if (Math.Abs(d[axis]) < 1e-12)
				{
					if (o[axis] < min || o[axis] > max)
					{
						return false;
					}
					continue;
				}
				double t1 = (min - o[axis]) / d[axis];
				double t2 = (max - o[axis]) / d[axis];
				if (t1 > t2)
				{
					double swap = t1;
					t1 = t2;
					t2 = swap;
				}
				enter = Math.Max(enter, t1);
				exit = Math.Min(exit, t2);
				if (enter > exit)
				{
					return false;
				}
			}
			if (enter < 0.0 || enter > pMaxDistance)
			{
				return false;
			}
			pHit = new RaycastHit(pRay.origin + pRay.direction * (float)enter, (float)enter);
			return true;
		}
	}
}
