using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Changes that apply to an object and everything below it. Callable as extension methods or
	/// plainly.
	/// </summary>
	public static class GameObjectUtility
	{
		/// <summary>
		/// Turns every renderer of the object and of its children, inactive ones too, on or off.
		/// </summary>
		public static void SetVisibleRecursively(this Transform pTransform, bool pVisible)
		{
			foreach (Renderer renderer in pTransform.GetComponentsInChildren<Renderer>(true))
			{
				renderer.enabled = pVisible;
			}
		}

		public static void SetVisibleRecursively(this GameObject pObject, bool pVisible)
		{
			SetVisibleRecursively(pObject.transform, pVisible);
		}

		/// <summary>
		/// Puts the object and all its children on the layer.
		/// </summary>
		public static void SetLayerRecursively(this GameObject pObject, int pLayer)
		{
			pObject.layer = pLayer;
			foreach (Transform child in pObject.transform)
			{
				SetLayerRecursively(child.gameObject, pLayer);
			}
		}
	}
}
