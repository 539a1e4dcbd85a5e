// Stand-in for 2D Toolkit's tk2dButton: a tappable button. Nothing detects taps here; the host or a test
// calls Press(), which does what a tap does: raises the events and sends messageName to targetObject.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public event ButtonHandlerDelegate ButtonPressedEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;

	public Camera viewCamera;
	public string buttonDownSprite = string.Empty;
	public string buttonUpSprite = string.Empty;
	public string buttonPressedSprite = string.Empty;
	public AudioClip buttonDownSound;
	public GameObject targetObject;
	public string messageName = string.Empty;
	public float targetScale;
	public float scaleTime;

	/// <summary>The state sprites are not swapped here, so there is nothing to recalculate.</summary>
	public void RecalculateStateSprites()
	{
	}

	/// <summary>
	/// A tap on the button: ButtonPressedEvent, ButtonUpEvent, then messageName sent to targetObject.
	/// Like a real tap, it does nothing when the button is disabled or its object is inactive.
	/// </summary>
	public void Press()
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		if (ButtonPressedEvent != null)
		{
			ButtonPressedEvent(this);
		}
		if (ButtonUpEvent != null)
		{
			ButtonUpEvent(this);
		}
		if (targetObject != null && !string.IsNullOrEmpty(messageName))
		{
			targetObject.SendMessage(messageName);
		}
	}
}
