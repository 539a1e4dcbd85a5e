/*
 * Moves this object along its local z so a perspective view shows more of the scene on screens
 * narrower than 426:640. The position is recomputed whenever the screen size changes.
 */
using UnityEngine;

public class DynamicPerspectiveScale : MonoBehaviour
{
    private const float DesiredAspectRatio = 426f / 640f;

	private float _originalZ, _adjustment;
	
	private Vector2 _oldScreenSize;

	private void Awake()
	{
		_originalZ = transform.localPosition.z;
		// The negated world z serves as the distance to move per unit of extra scale. At world z
		// -10 and scale 1.2, the local z becomes the original minus 10 * 0.2 = 2.
		_adjustment = -transform.position.z;
		
		_oldScreenSize = new Vector2(Screen.width, Screen.height);
		
		UpdateScale();
	}

    private void Update()
    {
		if (_oldScreenSize.x != Screen.width ||  _oldScreenSize.y != Screen.height)
		{
			_oldScreenSize = new Vector2(Screen.width, Screen.height);
			
			UpdateScale();
		}
    }

    private void UpdateScale()
    {
        float ratio = (float)Screen.width / (float)Screen.height;
        if (ratio < DesiredAspectRatio)
        {
            float scale = DesiredAspectRatio / ratio;
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _originalZ - _adjustment * (scale - 1));
        }
        else
        {
            // Screens at or wider than the reference get the stored z back.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _originalZ);
        }
    }
}
