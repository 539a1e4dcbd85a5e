// Stand-in for the Unity engine's QualitySettings: keeps the texture size limit the game sets.
namespace UnityEngine
{
	public sealed class QualitySettings
	{
		public static int masterTextureLimit { get; set; }
	}
}
