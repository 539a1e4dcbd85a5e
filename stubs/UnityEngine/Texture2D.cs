// Stand-in for the Unity engine's Texture2D: a blank placeholder image that keeps its mip-map bias.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public float mipMapBias { get; set; }
	}
}
