/*
 * Level-up reward screen. EnterState measures the final coin text to centre its container, resets
 * the shown value to 0, sets the title, level and rank texts, and schedules a timed sequence.
 * Update ticks the displayed coins up in proportion to elapsed time and plays pitched tick sounds.
 * Continue shows an unlock popup below level 4, moving to PostgameActiveStunts when that popup is
 * dismissed, and moves there directly otherwise.
 */
using System;
using UnityEngine;
using EVDAFEN;

public class PostgameLevelupMenuState : MenuState
{
	public RankDatabase RankDatabase;
	public SimpleSun Shine;
	public tk2dTextMesh Title;
	public tk2dTextMesh Rank;
	public tk2dTextMesh Level;
	public tk2dTextMesh CoinValue;
	public Transform CoinValueContainer;
	public ParticleSystem CoinRain;
	public ParticleSystem FinishingSparkle;
	public float CoinRainDuration = 3f;
	public TransformBistate ContinueButton;
	
	public tk2dSpriteCollectionData PopupIconSpriteCollectionData;
	public AudioClip AppearSoundEffect;
	public AudioClip AppearSoundEffectExtra;
	public AudioClip CashSoundEffect;
	public AudioClip[] TickupSoundEffects;

	public float ShineRotateSpeed = 0.2f;
	public float TickupSoundInterval;

	/// <summary>
	/// Starts at 1, so the first tick sound plays on the first counting frame whenever
	/// TickupSoundInterval is at most 1.
	/// </summary>
	protected float _timeSinceTickupSound = 1f;
	protected PostGameParameters _postgameParameter;
	/// <summary>
	/// 0 means counting has not started, and Update then holds the display at 0.
	/// </summary>
	protected float _beginTime;

	private void Awake()
	{
		// Emission stays off until OnBeginCoinRain.
		this.CoinRain.enableEmission = false;
	}

	public override void EnterState(object pExtraParameter)
	{
		if (pExtraParameter is PostGameParameters)
		{
			this._postgameParameter = (PostGameParameters)pExtraParameter;
		}
		else
		{
			throw new ArgumentException("pExtraParameter must be of type PostGameParameters");
		}

		// The full reward is written first only so that its width can be measured.
		this.CoinValue.text = this._postgameParameter.levelupCoinsRewarded.ToString();
		this.CoinValue.Commit();

		TransformBistate tween = this.CoinValueContainer.GetComponent<TransformBistate>();
		TransformBistate.State inState = tween.InState;
		TransformBistate.State outState = tween.OutState;
		// This simplifies to (width − 1.5) / 2, so a 4-unit-wide text gives 1.25.
		float centerX = -((this.CoinValue.TextLineWidth + 1.5f) / 2f) + this.CoinValue.TextLineWidth;
		inState.Position = outState.Position = new Vector3(centerX, this.CoinValueContainer.localPosition.y, this.CoinValueContainer.localPosition.z);
		tween.ApplyChanges();

		this.CoinValue.text = "0";
		this.CoinValue.Commit();

		float tweenSeconds = this.TweenInBistates();
		this._beginTime = 0f;

		this.Invoke("OnEnteredState", tweenSeconds);
		this.Invoke("OnBeginCoinRain", 1.5f);
		LanguageManager language = LanguageManager.Instance;
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		if (this._postgameParameter.rankedUp)
		{
			this.Title.text = language.GetText("pl_rankup").ToUpper();
		}
		else
		{
			// Shows the level after PlayerLevel, so level 5 reads as 6.
			this.Title.text = language.GetText("pl_levelup", profile.PlayerLevel + 1).ToUpper();
		}
		this.Title.Commit();

		// At or beyond the end of the Levels table, an extra level number is shown. With 10
		// entries, level 10 shows 2 and level 11 shows 3.
		if (profile.PlayerLevel >= this.RankDatabase.Levels.Length)
		{
			this.Level.renderer.enabled = true;
			this.Level.text = language.GetText("ps_level", profile.PlayerLevel - this.RankDatabase.Levels.Length + 2).ToUpper();
			this.Level.Commit();
		}
		else
		{
			this.Level.renderer.enabled = false;
		}

		// The rank name is upper-cased and word-wrapped at 12.
		this.Rank.text = StringUtility.WordWrap(language.GetText(this.RankDatabase.GetLevelRankStringId(profile.PlayerLevel)).ToUpper(), 12);
		this.Rank.Commit();
		
		Audio.Play("appear", this.AppearSoundEffect);
		Audio.Play("appear2", this.AppearSoundEffectExtra);
		
		// reset shine thing
		if (this.Shine != null)
		{
			this.Shine.FadeOut(0);
			this.Shine.FadeIn(0.5f, 0.5f);
		}
	}

	public override void LeaveState()
	{
		if (this.Shine != null)
		{
			this.Shine.FadeOut(0.3f);
		}
		this.Invoke("OnLeftState", this.TweenOutBistates() + 0.1f);
	}

	protected void Update()
	{
		if (this._beginTime <= 0)
		{
			// Runs every frame until BeginCoinCount sets _beginTime.
			this.SetCoinValue(0);
			return;
		}

		// For example, 1.5 s into a 3 s count, ratio is 0.5 and a 200-coin reward displays 100.
		// The clamp keeps the final value at exactly 200.
		float ratio = Mathf.Clamp((Time.time - this._beginTime) / this.CoinRainDuration, 0f, 1f);
		int coins = (int)((float)this._postgameParameter.levelupCoinsRewarded * ratio);
		this.SetCoinValue(coins);

		// Tick sounds stop once ratio reaches 1, and their pitch rises from 0.5 to 1.3 over the
		// count.
		if (this.TickupSoundEffects.Length > 0 && ratio < 1f)
		{
			this._timeSinceTickupSound += Time.deltaTime;
			if (this._timeSinceTickupSound >= this.TickupSoundInterval)
			{
				// Subtracting instead of resetting carries leftover time over, so the ticks stay
				// on the interval.
				this._timeSinceTickupSound -= this.TickupSoundInterval;
				AudioUnit unit = Audio.PlayRandom(this.TickupSoundEffects);
				if (unit != null)
				{
					unit.Pitch = 0.5f + (ratio * 0.8f);
				}
			}
		}
	}

	private void OnBeginCoinRain()
	{
		this.CoinRain.enableEmission = true;

		// With the default 3 s duration, counting starts at 2.5 s after entry, the rain stops at
		// 4.3 s, and the sparkle and continue button come at 5.5 s, when the count ends.
		this.Invoke("BeginCoinCount", 1f);
		this.Invoke("StopCoinRain", 2.8f);
		this.Invoke("FinishSparkle", 1f + this.CoinRainDuration);
		this.Invoke("OnCoinRainFinished", this.CoinRainDuration + 1f);
	}

	private void BeginCoinCount()
	{
		this._beginTime = Time.time;
	}

	private void SetCoinValue(int pCoins)
	{
		string newValue = pCoins.FormatInteger();
		// Skipping unchanged text avoids a Commit on every frame.
		if (this.CoinValue.text == newValue)
		{
			return;
		}
		this.CoinValue.text = newValue;
		this.CoinValue.Commit();
	}

	protected void StopCoinRain()
	{
		this.CoinRain.enableEmission = false;
	}

	protected void OnCoinRainFinished()
	{
		this.ContinueButton.TweenIn();
	}

	protected void FinishSparkle()
	{
		if (this.FinishingSparkle != null)
		{
			this.FinishingSparkle.Play();
		}
		// Punches the container's scale by 0.75 for 0.6 s.
		this.CoinValueContainer.PunchScale(Vector3.one * 1.5f * 0.5f, 0.6f);
		Audio.Play("cash", this.CashSoundEffect);
	}
	
	protected void OnContinueButton()
	{
		if (this.MenuStateCollection.IsSwitchingStates)
		{
			return;
		}

		this.ContinueButton.TweenOut();

		// unlock popup
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		// Levels 1 to 3 get an icon. Any other level below 4 leaves IconName null, so Setup shows
		// no icon.
		if (profile.PlayerLevel < 4)
		{
			PopupMenuParameters popupParameters = PopupMenuParameters.MessagePopup(LanguageManager.Instance.GetText("pg_unlocks_at_level_" + (profile.PlayerLevel + 1)), (button) =>
			{
				// The popup callback moves on itself and returns true, so PopupMenuState does not
				// also exit.
				this.MenuStateCollection.SwitchToState("PostgameActiveStunts", this._postgameParameter);
				return true;
			});

			popupParameters.IconCollection = PopupIconSpriteCollectionData;
			switch (profile.PlayerLevel)
			{
				case 1: popupParameters.IconName = "eg_icecubes"; break;
				case 2: popupParameters.IconName = "eg_coin_3"; break;
				case 3: popupParameters.IconName = "eg_booster_slowertower"; break;
			}
			popupParameters.IconScale = 0.75f;

			// Entered with SwitchToState rather than PopupState, so no state is recorded to return
			// to.
			this.MenuStateCollection.SwitchToState("Popup", popupParameters);
		}
		else
		{
			this.MenuStateCollection.SwitchToState("PostgameActiveStunts", this._postgameParameter);
		}
	}

	protected override void OnBack()
	{
		this.OnContinueButton();
	}
}
