// Stand-in for 2D Toolkit's tk2dCamera: the 2D camera rig; it names itself the instance on Awake and
// hands out the Camera on its object.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public static tk2dCamera inst;

	public Camera mainCamera
	{
		get
		{
			return GetComponent<Camera>();
		}
	}

	private void Awake()
	{
		inst = this;
	}
}
