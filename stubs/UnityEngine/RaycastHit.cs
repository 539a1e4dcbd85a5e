// Stand-in for the Unity engine's RaycastHit: where a ray hit a collider, and how far along it.
namespace UnityEngine
{
	public struct RaycastHit
	{
		private Vector3 _point;
		private float _distance;

		internal RaycastHit(Vector3 pPoint, float pDistance)
		{
			_point = pPoint;
			_distance = pDistance;
		}

		public Vector3 point
		{
			get { return _point; }
		}

		public float distance
		{
			get { return _distance; }
		}
	}
}
