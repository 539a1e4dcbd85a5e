/*
 * Toggles a button's selected look: the on background, checkbox and shine appear while the
 * object's own renderer is hidden.
 */
using UnityEngine;

public class StateSelectButton : MonoBehaviour 
{
	public tk2dSprite Icon;
	public tk2dSlicedSprite BackgroundOn;
	public tk2dSlicedSprite YellowCheckbox;
	public NewSun Shine;

	public void SetState(bool on)
	{
		BackgroundOn.gameObject.SetActive(on);
		renderer.enabled = !on;
		YellowCheckbox.gameObject.SetActive(on);
		Shine.gameObject.SetActive(on);
	}
}
