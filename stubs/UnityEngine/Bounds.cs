// Stand-in for the Unity engine's Bounds: an axis-aligned box from its centre and its size.
namespace UnityEngine
{
	public struct Bounds
	{
		private Vector3 _center;
		private Vector3 _size;

		public Bounds(Vector3 center, Vector3 size)
		{
			_center = center;
			_size = size;
		}

		public Vector3 center
		{
			get { return _center; }
			set { _center = value; }
		}

		public Vector3 size
		{
			get { return _size; }
			set { _size = value; }
		}
	}
}
