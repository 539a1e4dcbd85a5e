/*
 * Button for one upgrade: its label shows the upgrade and its next level, and OnClick cycles the
 * active profile's level for it. Init must run before UpdateText or OnClick, since it binds the
 * profile, upgrade and text mesh. Update and coHandleButtonPress track a mouse press on the
 * collider and raise press, release, drag and auto-fire events.
 */
using UnityEngine;
using System.Collections;
using EVDAFEN;

public class UpgradePickupButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(UpgradePickupButton source);
	public event ButtonHandlerDelegate ButtonPressedEvent;
	public event ButtonHandlerDelegate ButtonAutoFireEvent;
	public event ButtonHandlerDelegate ButtonDownEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;

	public Camera viewCamera;
	public GameObject targetObject;
	public string messageName = string.Empty;

	private tk2dTextMesh _text;
	private PlayerProfile _myProfile;
	private Upgrades _upgrade;

	void Start()
	{
		// Camera lookup order: nearest ancestor with a camera, then tk2dCamera's main camera, then
		// Camera.main.
		if (viewCamera == null)
		{
			Transform ancestor = transform;
			while (ancestor && ancestor.camera == null)
			{
				ancestor = ancestor.parent;
			}
			if (ancestor && ancestor.camera != null)
			{
				viewCamera = ancestor.camera;
			}
			if (viewCamera == null && tk2dCamera.inst)
			{
				viewCamera = tk2dCamera.inst.mainCamera;
			}
			if (viewCamera == null)
			{
				viewCamera = Camera.main;
			}
		}
	}

	public void Init(Upgrades pUpgrade)
	{
		_myProfile = PlayerProfileRegistry.Instance.ActiveProfile;
		_upgrade = pUpgrade;
		_text = gameObject.GetComponentInChildren(typeof(tk2dTextMesh)) as tk2dTextMesh;
		UpdateText();
	}

	public void UpdateText()
	{
		// Shows the stored level plus one, so level 0 reads as 1.
		_text.text = _upgrade.ToString() + " " + (_myProfile.UpgradeInventory.GetLevel(_upgrade) + 1);
		_text.Commit();
	}

	// called when the upgrade button is clicked on
	public void OnClick()
	{
		Debug.Log("Click upgrade button " + _upgrade);
		int level = _myProfile.UpgradeInventory.GetLevel(_upgrade);
		// Wraps past the last level: with LevelCount 4, level 3 becomes 0.
		level = (level + 1) % _myProfile.UpgradeInventory.LevelCount;
		_myProfile.UpgradeInventory.SetLevel(_upgrade, level);
		UpdateText();
	}

	private bool _buttonDown = false;

	void Update()
	{
		if (!_buttonDown)
		{
			if (Input.GetMouseButtonDown(0)) {
				Ray r = viewCamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit h;
				if (collider.Raycast(r, out h, 100000000)) {
					// Counts the press only if nothing else lies in front; stopping 0.01 short of
					// the hit keeps this button's own collider out of the check.
					if (!Physics.Raycast(r, h.distance - 0.01f)) {
						StartCoroutine(coHandleButtonPress());
					}
				}
			}
		}
	}

	private IEnumerator coHandleButtonPress()
	{
		// Keeps Update from starting a second press coroutine while this one runs.
		_buttonDown = true;
		bool buttonPressed = true;
		// While held, leaving the collider raises ButtonUpEvent, returning raises ButtonDownEvent,
		// and auto-fire is raised each frame the pointer is inside.
		while (Input.GetMouseButton(0))
		{
			Ray r = viewCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit h;
			bool colliderHit = collider.Raycast(r, out h, 100000000);
			if (buttonPressed && !colliderHit)
			{
				// Mouse was down inside the button, and mouse is now outside, so cancel this click.
				if (ButtonUpEvent != null)
				{
					ButtonUpEvent(this);
				}
				buttonPressed = false;
			}
			else if (!buttonPressed && colliderHit)
			{
				// Mouse was down outside the button, but now the button is pressed.
				if (ButtonDownEvent != null)
				{
					ButtonDownEvent(this);
				}
				buttonPressed = true;
			}

			if (buttonPressed && ButtonAutoFireEvent != null)
				ButtonAutoFireEvent(this);

			yield return 0;
		}
		// Release inside sends messageName to targetObject, then raises ButtonUpEvent and
		// ButtonPressedEvent; release outside raises nothing more.
		if (buttonPressed)
		{
			if (targetObject)
			{
				targetObject.SendMessage(messageName);
			}
			if (ButtonUpEvent != null)
			{
				ButtonUpEvent(this);
			}
			if (ButtonPressedEvent != null)
			{
				ButtonPressedEvent(this);
			}
		}
		_buttonDown = false;
	}
}
