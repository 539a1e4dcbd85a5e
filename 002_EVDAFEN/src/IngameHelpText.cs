/*
 * Tutorial hint that tweens in once the player lands on a floor after SecondsUntilShow seconds
 * have passed since the game started. The hint tweens out and stops listening once the player
 * lands on a floor higher than the one first placed on. OnGameStarted snaps the hint out and
 * resets the timer; OnPlacedOnFloor records the starting height.
 */
using EVDAFEN;
using UnityEngine;

[RequireComponent(typeof(TransformBistate))]
public class IngameHelpText : MonoBehaviour
{

	public float SecondsUntilShow;

	public GameContext GameContext;

	float startedTime;
	float startHeight;
	TransformBistate tween;
	bool isShowing;
	// Use this for initialization
	void Awake()
	{
		tween = gameObject.GetComponent<TransformBistate>();

		GameContext.GameStarted += OnGameStarted;
		GameContext.Player.Movement.PlacedOnFloor += OnPlacedOnFloor;
	}

	void OnPlacedOnFloor (Floor pFloor)
	{
		// The height of the floor the player is placed on is the reference that later landings are
		// compared against.
		startHeight = pFloor.OriginalHeight;
		GameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
	}

	void OnGameStarted()
	{
		tween.SnapOut ();

		startedTime = Time.time;
		isShowing = false;
		GameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
	}

	void OnLandedOnFloor (Floor pFloor)
	{
		// Landing on a floor higher than the starting one means the player has climbed, so the
		// hint is retired.
		if( startHeight < pFloor.OriginalHeight)
		{
			Stop();
			return;
		}

		// For example, with SecondsUntilShow 5 and a start at time 10, the first landing after
		// time 15 shows the hint, and only once.
		if(!isShowing && startedTime + SecondsUntilShow < Time.time)
		{
			Show ();
		}
	}

	void Stop()
	{
		GameContext.Player.Movement.LandedOnFloor -= OnLandedOnFloor;
		tween.TweenOut();
	}

	void Show()
	{

		isShowing = true;
		tween.TweenIn();

		tk2dTextMesh text = gameObject.GetComponentInChildren<tk2dTextMesh>();
		if(text != null){
			// The lookup key gets a "_touch" suffix when the active profile uses touch controls.
			text.text = LanguageManager.Instance.GetText("tu_tutorial_3"+ (PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl ? "_touch":string.Empty));
			text.WordWrap(10f);
		} else {
			Debug.LogWarning("Can't locate help text object");
		}
	}
}
