// Stand-in for the Unity engine's Touch: one finger on the screen, as the host sets it.
namespace UnityEngine
{
	public struct Touch
	{
		private readonly int _fingerId;
		private readonly Vector2 _position;
		private readonly TouchPhase _phase;

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			_fingerId = fingerId;
			_position = position;
			_phase = phase;
		}

		public int fingerId
		{
			get { return _fingerId; }
		}

		/// <summary>Screen pixels.</summary>
		public Vector2 position
		{
			get { return _position; }
		}

		public TouchPhase phase
		{
			get { return _phase; }
		}
	}
}
