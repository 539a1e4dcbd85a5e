// Stand-in for the Unity engine's Camera: nothing is rendered, but its projection is real. World,
// screen and viewport points convert through the camera transform (view space looks down -z, as in
// the engine) and the projection matrix: an orthographic one from orthographicSize and the aspect of
// the camera's pixel rectangle on the Screen, unless the code set its own.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField]
		private float _depth;

		[SerializeField]
		private int _cullingMask = -1;

		[SerializeField]
		private bool _orthographic = true;

		[SerializeField]
		private float _orthographicSize = 5f;

		[SerializeField]
		private Rect _rect = new Rect(0f, 0f, 1f, 1f);

		[SerializeField]
		private float _nearClipPlane = 0.3f;

		[SerializeField]
		private float _farClipPlane = 1000f;

		private bool _hasCustomProjection;
		private Matrix4x4 _customProjection;

		/// <summary>The first enabled camera on an object named "Main Camera", else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera[] cameras = allCameras;
				foreach (Camera camera in cameras)
				{
					if (camera.name == "Main Camera")
					{
						return camera;
					}
				}
				return cameras.Length > 0 ? cameras[0] : null;
			}
		}

		/// <summary>The enabled cameras of active scene objects, in creation order.</summary>
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (GameObject go in EngineHost.LiveObjects())
				{
					foreach (Component component in go._components)
					{
						if (component is Camera camera && camera.enabled)
						{
							cameras.Add(camera);
						}
					}
				}
				return cameras.ToArray();
			}
		}

		public float depth
		{
			get { return _depth; }
			set { _depth = value; }
		}

		public int cullingMask
		{
			get { return _cullingMask; }
			set { _cullingMask = value; }
		}

		/// <summary>Only orthographic projection is modelled.</summary>
		public bool orthographic
		{
			get { return _orthographic; }
			set { _orthographic = value; }
		}

		public float orthographicSize
		{
			get { return _orthographicSize; }
			set { _orthographicSize = value; }
		}

		/// <summary>The viewport rectangle (0..1 of the screen).</summary>
		public Rect rect
		{
			get { return _rect; }
			set { _rect = value; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (_hasCustomProjection)
				{
					return _customProjection;
				}
				Rect pixels = PixelRect();
				float aspect = pixels.height > 0f ? pixels.width / pixels.height : 1f;
				return Matrix4x4.Ortho(-_orthographicSize * aspect, _orthographicSize * aspect, -_orthographicSize, _orthographicSize, _nearClipPlane, _farClipPlane);
			}
			set
			{
				_customProjection = value;
				_hasCustomProjection = true;
			}
		}

		public void ResetProjectionMatrix()
		{
			_hasCustomProjection = false;
		}

		/// <summary>The camera's part of the screen in pixels; the viewport rectangle is clamped to the screen.</summary>
		private Rect PixelRect()
		{
			float left = Mathf.Clamp01(_rect.x);
			float right = Mathf.Clamp01(_rect.x + _rect.width);
			float bottom = Mathf.Clamp01(_rect.y);
			float top = Mathf.Clamp01(_rect.y + _rect.height);
			return new Rect(left * Screen.width, bottom * Screen.height, (right - left) * Screen.width, (top - bottom) * Screen.height);
		}

		private Matrix4x4 WorldToCamera()
		{
			Transform t = transform;
			Matrix4x4 flipZ = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f));
			return flipZ * Matrix4x4.TRS(t.position, t.rotation, Vector3.one).inverse;
		}

		/// <summary>Screen pixels; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 view = WorldToCamera().MultiplyPoint3x4(position);
			Vector3 device = projectionMatrix.MultiplyPoint(view);
			Rect pixels = PixelRect();
			return new Vector3(pixels.x + (device.x + 1f) * 0.5f * pixels.width, pixels.y + (device.y + 1f) * 0.5f * pixels.height, -view.z);
		}

		/// <summary>The world point at that screen pixel, position.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect pixels = PixelRect();
			float x = pixels.width > 0f ? (position.x - pixels.x) / pixels.width : 0f;
			float y = pixels.height > 0f ? (position.y - pixels.y) / pixels.height : 0f;
			return DeviceToWorld(x * 2f - 1f, y * 2f - 1f, position.z);
		}

		/// <summary>The world point at that viewport position (0..1), position.z in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return DeviceToWorld(position.x * 2f - 1f, position.y * 2f - 1f, position.z);
		}

		/// <summary>The ray from the near plane through that screen pixel.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, _nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, _farClipPlane));
			return new Ray(near, far - near);
		}

		private Vector3 DeviceToWorld(float pX, float pY, float pDistance)
		{
			Matrix4x4 unproject = projectionMatrix.inverse;
			Vector3 near = unproject.MultiplyPoint(new Vector3(pX, pY, -1f));
			Vector3 far = unproject.MultiplyPoint(new Vector3(pX, pY, 1f));
			float span = far.z - near.z;
			float t = span == 0f ? 0f : (-pDistance - near.z) / span;
			Vector3 view = near + (far - near) * t;
			return WorldToCamera().inverse.MultiplyPoint3x4(view);
		}
	}
}
