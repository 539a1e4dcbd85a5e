// Stand-in for the Unity engine's WaitForSeconds: yielded by a coroutine to wait that many seconds of
// scaled time.
namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}
}
