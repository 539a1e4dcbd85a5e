// Stand-in for the Unity engine's Collider: a shape that rays can hit. The base shape has no volume;
// BoxCollider has one.
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField]
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>Casts the ray against this collider only (enabled, on an active object).</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!_enabled || (object)_gameObject == null || !_gameObject.IsLive)
			{
				return false;
			}
			return Intersect(ray, distance, out hitInfo);
		}

		internal virtual bool Intersect(Ray pRay, float pMaxDistance, out RaycastHit pHit)
		{
			pHit = new RaycastHit();
			return false;
		}
	}
}
