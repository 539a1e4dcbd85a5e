/*
 * Returns the first enabled camera whose culling mask includes the object's layer, skipping any
 * camera named Preload. If none matches, it logs a warning and returns null.
 */
using UnityEngine;

namespace EVDAFEN
{
	public static class CameraUtility
	{
		public static Camera GetFirstCameraFor(GameObject pObject)
		{
			foreach (Camera cam in Camera.allCameras)
			{
				if (cam.enabled
					&& cam.name != "Preload"
					&& 0 != (cam.cullingMask & 1 << pObject.layer))
					return cam;
			}
			
			Debug.LogWarning("Could not find camera for object " + pObject.name);
			return null;
		}
	}
}
