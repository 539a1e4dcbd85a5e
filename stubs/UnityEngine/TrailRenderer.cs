// Stand-in for the Unity engine's TrailRenderer: a Renderer that keeps its trail length in seconds.
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
		[SerializeField]
		private float _time = 5f;

		public float time
		{
			get { return _time; }
			set { _time = value; }
		}
	}
}
