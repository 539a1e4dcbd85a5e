/*
 * Restricts a camera's drawing to Rectangle, given in viewport units around the screen centre and
 * divided by Scale. It sets the camera's viewport rect and multiplies the projection matrix by a
 * scale and offset built from the clamped rect. OnPreCull reapplies this when the rectangle or the
 * scale changes.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class ScissorRectangle: MonoBehaviour
{
	public Rect Rectangle = new Rect(0f, 0f, 1f, 1f);
	[HideInInspector]
	public float Scale = 1.0f;
	private float _oldScale = 1.0f;

	protected Rect _lastSeenRectangle;

	public static void SetScissorRectangle(Camera pCamera, Rect pRectangle, float pScale)
	{
		// Horizontal values are also divided by the aspect ratio. At aspect 1.5 and scale 1, a
		// rect x of 0.8 maps to 0.5 + 0.3 / 1.5 = 0.7.
		float orthoScale = pScale * Screen.width/Screen.height;

		Rect scaledRectangle = new Rect(0.5f + (pRectangle.x-0.5f) / orthoScale, 0.5f + (pRectangle.y-0.5f) / pScale,
			                           pRectangle.width / orthoScale, pRectangle.height / pScale);

		Rect clampedRectangle = scaledRectangle;
		if(clampedRectangle.x < 0.0f)
		{
			clampedRectangle.width += clampedRectangle.x;
			clampedRectangle.x = 0.0f;
		}
		if(clampedRectangle.y < 0.0f)
		{
			clampedRectangle.height += clampedRectangle.y;
			clampedRectangle.y = 0.0f;
		}
		clampedRectangle.width = Mathf.Min(1.0f - clampedRectangle.x, clampedRectangle.width);
		clampedRectangle.height = Mathf.Min(1.0f - clampedRectangle.y, clampedRectangle.height);
		
		// The projection is reset under a full-screen rect first, so the base matrix carries no
		// changes from a previous call.
		pCamera.rect = new Rect(0f, 0f, 1f, 1f);
		pCamera.ResetProjectionMatrix();
		Matrix4x4 orthoMatrix = pCamera.projectionMatrix;
		pCamera.rect = scaledRectangle;
		
		Matrix4x4 matrixScale = Matrix4x4.TRS(new Vector3(1 / clampedRectangle.width - 1, 1 / clampedRectangle.height - 1, 0f), Quaternion.identity, new Vector3(1 / clampedRectangle.width, 1 / clampedRectangle.height, 1f));
		Matrix4x4 matrixTranslate = Matrix4x4.TRS(new Vector3(-clampedRectangle.x * 2 / clampedRectangle.width, -clampedRectangle.y * 2 / clampedRectangle.height, 0f), Quaternion.identity, Vector3.one);
		
		pCamera.projectionMatrix = matrixTranslate * matrixScale * orthoMatrix;
	}

	protected void OnPreCull()
	{
		if((_lastSeenRectangle != Rectangle && Rectangle.height > 0.0f && Rectangle.width > 0.0f) || _oldScale != Scale)
		{
			SetScissorRectangle(camera, Rectangle, Scale);
			_oldScale = Scale;
		}
	}
}
