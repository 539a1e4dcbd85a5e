// Stand-in for the Unity engine's AsyncOperation: something that completes later (a scene load at
// the end of the frame); a coroutine that yields it waits until it is done.
namespace UnityEngine
{
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}
}
