// Stand-in for the Unity engine's GUILayoutOption: a size option of the debug GUI.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}
}
