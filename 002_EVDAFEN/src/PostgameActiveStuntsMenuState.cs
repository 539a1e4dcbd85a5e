/*
 * Post-game screen listing the active stunts. EnterState fills the list items in order and
 * staggers their tween-ins, giving new stunts an extra squash-and-stretch animation. The continue
 * button is scheduled after both the tweens and any new-stunt sparkle delay. Continue saves the
 * profiles and moves to the NextState carried in the PostGameParameters, or to Postgame when that
 * is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;

public class PostgameActiveStuntsMenuState : MenuState
{
	protected const float BaseTweenDelay = 0.4f;
	protected const float InbetweenTweenDelay = 0.2f;
	protected const float NewExtraTweenDelay = 0.4f;

	public StuntManager StuntManager;
	public RankDatabase RankDatabase;
	public AudioClip NewStuntsAnnounceSoundEffect;
	public AudioClip SlideInSoundEffect;
	public TransformBistate ContinueButton;
	
	/// <summary>
	/// Collected once in Awake. Without the includeInactive argument, only children active at that
	/// moment are found.
	/// </summary>
	protected StuntListItem[] _stuntListItems;
	protected PostGameParameters _postgameParameter;

	protected void Awake()
	{
		this._stuntListItems = this.GetComponentsInChildren<StuntListItem>();
	}

	public override void EnterState(object pExtraParameter)
	{
		// A direct cast, so an argument of any other type throws here.
		this._postgameParameter = (PostGameParameters)pExtraParameter;

		float newStuntsSparkleDelay = 0f;

		int i = 0;
		// Each item adds InbetweenTweenDelay, and the first new stunt also adds NewExtraTweenDelay
		// once. For example, old, new, new gives delays of 0.6, 1.2 and 1.4 s.
		float tweenDelay = BaseTweenDelay;
		bool applyExtraDelay = true;
		foreach (Stunt stunt in this.StuntManager.ActiveStunts)
		{
			this._stuntListItems[i].SetStunt(stunt);

			// calculate tween delay
			if (stunt.IsNew)
			{
				tweenDelay += InbetweenTweenDelay;
				if (applyExtraDelay)
				{
					tweenDelay += NewExtraTweenDelay;
					applyExtraDelay = false;
				}
			}
			else
			{
				tweenDelay += InbetweenTweenDelay;
			}

			this._stuntListItems[i].Tween.InState.TransitionDelay = tweenDelay;
			this._stuntListItems[i].Tween.ApplyChanges();
			this._stuntListItems[i].Tween.TweenIn();
			if (stunt.IsNew)
			{
				// Overwritten for each new stunt, so it ends as the last new stunt's delay plus
				// 0.7 s.
				newStuntsSparkleDelay = tweenDelay + 0.7f;
				StartCoroutine(CoSquiggly(tweenDelay, this._stuntListItems[i].Tween.InState, this._stuntListItems[i].gameObject));
			}

			i++;
		}

		// Clears the items left over after the last active stunt.
		for ( ; i < this._stuntListItems.Length; i++)
		{
			this._stuntListItems[i].SetStunt(null);
		}

		// Invokes
		float delay = this.TweenInBistates();
		this.Invoke("OnEnteredState", delay);
		// The button waits for whichever is later, the bistate tween-in or the sparkle time.
		this.Invoke("ShowContinueButton", Mathf.Max(delay, newStuntsSparkleDelay));
		if (newStuntsSparkleDelay > 0f)
		{
			this.Invoke("SparkleNewStunts", newStuntsSparkleDelay);
		}
	}

	private void ShowContinueButton()
	{
		this.ContinueButton.TweenIn();
	}

	/// <summary>
	/// Sets an initial squash, waits out the item's own tween delay, then chains three scale tweens
	/// and waits each tween's duration before starting the next.
	/// </summary>
	public IEnumerator CoSquiggly(float delay, TransformBistate.State pState, GameObject pGameObject)
	{
		Transform objTransform = pGameObject.transform;
		objTransform.localScale = new Vector3(1.2f, 0.8f, 1f);
		yield return new WaitForSeconds(0f);
		yield return new WaitForSeconds(delay);
		
		yield return new WaitForSeconds(StartScaleTween(0.1f, objTransform, new Vector3(0.75f, 1.25f, 1f), EaseType.CircOut));
		yield return new WaitForSeconds(StartScaleTween(InbetweenTweenDelay, objTransform, new Vector3(1.1f, 0.8f, 1f), EaseType.BounceOut));
		yield return new WaitForSeconds(StartScaleTween(0.5f, objTransform, Vector3.one, EaseType.BackOut));
	}

	private static float StartScaleTween(float pTime, Transform pTransform, Vector3 pScale, EaseType pEase)
	{
		// Returns the duration it was given, so the caller can wait exactly that long.
		Go.to(pTransform, pTime, new TweenConfig { easeType = pEase }.scale(pScale, false));
		return pTime;
	}
	
	public override void LeaveState()
	{
		// Cancelling the pending invokes stops the button and the sparkles from appearing after
		// the state has been left.
		this.CancelInvoke("ShowContinueButton");
		this.CancelInvoke("SparkleNewStunts");
		this.Invoke("OnLeftState", TweenOutBistates());
		this.ContinueButton.TweenOut();
	}

	protected override void OnBack()
	{
		this.OnContinueButton();
	}

	private void OnContinueButton()
	{
		PlayerProfileRegistry.Instance.SaveProfiles();

		if (!string.IsNullOrEmpty(this._postgameParameter.NextState))
		{
			this.MenuStateCollection.SwitchToState(this._postgameParameter.NextState, this._postgameParameter);
		}
		else
		{
			this.MenuStateCollection.SwitchToState("Postgame", this._postgameParameter);
		}
	}

	protected void SparkleNewStunts()
	{
		// Called on every item. Which items actually sparkle is left to StuntListItem.
		foreach (StuntListItem stuntListItem in this._stuntListItems)
		{
			stuntListItem.SpawnNewSparkles();
		}

		Audio.Play(NewStuntsAnnounceSoundEffect);
	}
}
