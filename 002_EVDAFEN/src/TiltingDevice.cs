/*
 * Shows a phone sprite tilted to match a tilt value: setting TiltInput picks one of five sprite
 * poses. While a controller is being followed, Update copies its TiltInput every frame. Show and
 * Hide tween the sprite in and out, and Hide also stops following.
 */
using EVDAFEN;
using UnityEngine;

public class TiltingDevice : MonoBehaviour
{
	private const float ThresholdSmall = 0.05f;
	private const float ThresholdLarge = 0.25f;
	
	private tk2dSprite _mySprite;
	private TransformBistate _myBistate;
	
	private PlayerController _followingController;
	
	public bool UseTouchControl;
	
	public float TiltInput
	{
		set
		{
			if (_mySprite != null)
			{
				string spriteName = "t_phone_";
				if (UseTouchControl)
					spriteName += "touch_";
				
				// Five bands: below -0.25 gives left2, up to -0.05 left1, up to 0.05 center, up to
				// 0.25 right1, and anything higher right2. For 0.1 the name is t_phone_right1, or
				// t_phone_touch_right1 with touch control.
				if (value < -ThresholdLarge)
					spriteName += "left2";
				else if (value < -ThresholdSmall)
					spriteName += "left1";
				else if (value < ThresholdSmall)
					spriteName += "center";
				else if (value < ThresholdLarge)
					spriteName += "right1";
				else
					spriteName += "right2";
				
				_mySprite.spriteId = _mySprite.collection.GetSpriteIdByName(spriteName);
			}
		}
	}
	
	public void FollowController(PlayerController pController)
	{
		_followingController = pController;
	}
	
	public void Show()
	{
		_myBistate.TweenIn();
	}
	
	public void Hide()
	{
		_myBistate.TweenOut();
		FollowController(null);
	}

	private void Awake()
	{
		_mySprite = GetComponent<tk2dSprite>();
		_myBistate = GetComponent<TransformBistate>();
		
		// Starts in the center pose.
		TiltInput = 0;
	}

	private void Update()
	{
		if (_followingController != null)
			TiltInput = _followingController.TiltInput;
	}

}
