// Stand-in for the Unity engine's AssetBundleRequest: the load of one asset from an AssetBundle.
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
