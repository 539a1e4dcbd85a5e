/*
 * Keeps this object's orthographic camera showing at least the width of a 426:640 reference view.
 * The ortho size set in the scene is stored once. Whenever the screen size changes, the size is
 * recomputed from that stored value, and so is the Scale of any ScissorRectangle on the same
 * object.
 */
using UnityEngine;

public class DynamicOrthoScale : MonoBehaviour
{
    private const float DesiredAspectRatio = 426f / 640f;

	/// <summary>
	/// Read only in Awake, and every rescale multiplies this value, so repeated resizes never
	/// compound the scale.
	/// </summary>
	private float _originalOrthoSize;
	
	private Vector2 _oldScreenSize;

	private void Awake()
	{
		_originalOrthoSize = camera.orthographicSize;
		
		_oldScreenSize = new Vector2(Screen.width, Screen.height);
		
		UpdateScale();
	}

    private void Update()
    {
		// Checked every frame, so the camera is rescaled only when the resolution or orientation
		// actually changes.
		if (_oldScreenSize.x != Screen.width ||  _oldScreenSize.y != Screen.height)
		{
			_oldScreenSize = new Vector2(Screen.width, Screen.height);
			
			UpdateScale();
		}
    }

    private void UpdateScale()
    {
        float ratio = (float)Screen.width / (float)Screen.height;
        // Only screens narrower than the reference are adjusted; for 9:16 (0.5625) the ortho size
        // grows by 0.666/0.5625 ≈ 1.18, and wider screens get the original size back.
        if (ratio < DesiredAspectRatio)
        {
            float scale = DesiredAspectRatio / ratio;
            camera.orthographicSize = _originalOrthoSize * scale;
            ScissorRectangle rect = gameObject.GetComponent<ScissorRectangle>();
            if (rect != null)
                rect.Scale = scale;
        }
        else
        {
            camera.orthographicSize = _originalOrthoSize;
            ScissorRectangle rect = gameObject.GetComponent<ScissorRectangle>();
            if (rect != null)
                rect.Scale = 1.0f;
        }
    }
}
