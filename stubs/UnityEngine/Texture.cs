// Stand-in for the Unity engine's Texture: an image asset (a blank placeholder here).
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
