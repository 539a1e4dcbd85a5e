// Stand-in for the Unity engine's Gizmos: editor drawing aids; nothing is drawn.
namespace UnityEngine
{
	public class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}
}
