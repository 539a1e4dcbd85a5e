// Stand-in for the Unity engine's AssetBundle: a downloaded package of assets. None exist here; a
// load finds nothing.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return new AssetBundleRequest { isDone = true };
		}
	}
}
