/*
 * Plays the end-of-round coin reward. Pooled coin sprites fly along MovementPath one after another
 * while the coin counter's offset is lerped from minus the collected coins to zero, so the shown
 * total counts up. ResetTo sets the start, AnimateTo launches the coins and schedules the
 * count-up, and Completed fires when the count-up ends. Stop returns any flying coins to the pool.
 */
using UnityEngine;
using EVDAFEN;
using System;
using System.Collections.Generic;

public class PostgameCoinsAnimation : MonoBehaviour
{
	protected const float AnimationTime = 0.7f;
	protected const float AnimationSpacingTime = 0.12f;

	public event Action Completed;

	public Transform[] MovementPath;

	public tk2dTextMesh DestinationLabel;
	public tk2dSprite DestinationIcon;

	public float Scale = 3.5f; 
	public AudioClip SoundEffect;

	public InventoryCoinCounter CoinCounter;
	public tk2dAnimatedSprite AnimatedCoinPrefab;

	protected PrefabPool _animatedCoinPool;

	protected int _startingCoinValue;
	protected int _targetCoinValue;
	protected float _countupTimer;
	protected float _countupTimerMax;
	protected int _targetIconTwitchCounter;
	protected List<tk2dAnimatedSprite> _activeCoins = new List<tk2dAnimatedSprite>();
	protected int _collectedCoins;

	protected void Start()
	{
		_animatedCoinPool = new PrefabPool(AnimatedCoinPrefab, 10, PrefabPool.RecyclingStrategy.Stack);
	}

	protected void Update()
	{
		if(_countupTimer > 0)
		{
			_countupTimer -= Time.deltaTime;
			UpdateTargetPercentage(1f - _countupTimer / _countupTimerMax);

			if(_countupTimer <= 0 && Completed != null)
				Completed();
		}
	}

	public void Stop()
	{
		_countupTimer = 0;

		foreach(tk2dAnimatedSprite sprite in _activeCoins)
		{
			Go.killAllTweensWithTarget(sprite.transform);
			_animatedCoinPool.Recycle(sprite);
		}

		_activeCoins.Clear();
	}

	public void ResetTo(int pFromValue, int pCoinsCollected)
	{
		_startingCoinValue = pFromValue;
		_targetCoinValue = pFromValue;
		UpdateTargetPercentage(0);
		// The value is stored negative and handed to the counter as its offset.
		// UpdateTargetPercentage then lerps it to zero as the count-up runs.
		_collectedCoins = -pCoinsCollected;
		CoinCounter.CoinCountOffset = _collectedCoins;
	}

	public void AnimateTo(int pToValue)
	{
		CoinCounter.CoinCountOffset = 0;

		_targetCoinValue = pToValue;
		UpdateTargetPercentage(0);

		int diff = _targetCoinValue - _startingCoinValue;
		int numCoins = 0;

		// cap max coin count at 10 + (diff / 50) for massive rounds
		if(diff > 10)
		{
			// A diff of 300 gives 10 + 6 = 16 coins, and a diff of 7 gives 7 coins. A diff of zero
			// or less gives no coins or a negative count, so the loop spawns nothing.
			numCoins = 10 + diff / 50;
		}
		else
		{
			numCoins = Mathf.Min(10, _targetCoinValue - _startingCoinValue);
		}

		TweenConfig config = new TweenConfig().positionPath(CreateMovementSpline())
			.onComplete(OnCoinComplete);

		for(int i=0; i<numCoins; ++i)
		{
			config.delay = i * AnimationSpacingTime;
			SpawnAnimatedCoin(config);
		}

		_countupTimer = 0;
		// The count-up lasts as long as the launches are spread out, so 16 coins give 1.92 s. It
		// begins after AnimationTime, when the first coin lands.
		_countupTimerMax = AnimationSpacingTime * numCoins;

		Invoke("StartCountup", AnimationTime);

		if(numCoins > 0 && SoundEffect != null)
		{
			Audio.Play(SoundEffect);
		}
	}

	protected void StartCountup()
	{
		_countupTimer = _countupTimerMax;

		// With no coins to count up, Update never runs the timer, so the animation is done now.
		if(_countupTimer <= 0 && Completed != null)
			Completed();
	}

	protected GoSpline CreateMovementSpline()
	{
		List<Vector3> controlPoints = new List<Vector3>();
		controlPoints.Add(MovementPath[0].position);

		// The control points are the first path point, then every path point in order, then the
		// last point again, so both ends appear twice.
		for (int i = 0; i < MovementPath.Length; ++i)
			controlPoints.Add(MovementPath[i].position);

		controlPoints.Add(MovementPath[MovementPath.Length - 1].position);

		return new GoSpline(controlPoints);
	}

	protected void SpawnAnimatedCoin(TweenConfig pConfig)
	{
		tk2dAnimatedSprite newCoin = _animatedCoinPool.Take() as tk2dAnimatedSprite;

		if(newCoin != null)
		{
			newCoin.animationSpeed = 2;
			newCoin.transform.position = MovementPath[0].position;
			newCoin.transform.localScale = Vector3.zero;

			_activeCoins.Add(newCoin);

			Go.to(newCoin.transform, AnimationTime, pConfig);
			// The scale tweens share the path tween's delay. The coin grows to Scale in 0.15 s at
			// launch and shrinks to zero over the last 0.15 s of its 0.7 s flight.
			Go.to(newCoin.transform, 0.15f, new TweenConfig { delay = pConfig.delay }
				.scale(Scale));

			Go.to(newCoin.transform, 0.15f, new TweenConfig { delay = pConfig.delay + AnimationTime - 0.15f }
				.scale(0));
		}
	}

	protected void OnCoinComplete(AbstractTween pTween)
	{
		// The finished tween's target is the coin's transform, so the sprite is looked up from it
		// to drop it from the active list and return it to the pool.
		tk2dAnimatedSprite completedCoin = (((Tween)pTween).target as Transform).gameObject.GetComponent<tk2dAnimatedSprite>();

		_activeCoins.Remove(completedCoin);

		// Recycle complete coins
		_animatedCoinPool.Recycle(completedCoin);

		// Punch the coin icon size
		_targetIconTwitchCounter = (_targetIconTwitchCounter + 1) % 2;

		DestinationIcon.transform.localScale = Vector3.one * 1.3f;
		Go.killAllTweensWithTarget(DestinationIcon.transform);
		Go.to(DestinationIcon.transform, AnimationSpacingTime * 1.5f, new TweenConfig { easeType = EaseType.QuadOut }.scale(Vector3.one));
	}

	protected void UpdateTargetPercentage(float pPercentage)
	{
        // With 40 coins collected, the offset starts at -40 and reaches -30 at 25%.
        CoinCounter.CoinCountOffset = (int)Mathf.Lerp(_collectedCoins, 0, pPercentage);
	}
}
