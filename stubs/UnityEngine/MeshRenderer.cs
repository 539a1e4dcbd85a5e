// Stand-in for the Unity engine's MeshRenderer: a Renderer that would draw the object's mesh.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
