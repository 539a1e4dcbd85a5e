using System;
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;

/// <summary>
/// Takes the pickups in the player's reach and reports coins, powerups and reward tokens. Reach is
/// a pickup's collision radius around the middle of the figure, along the way it moved this frame.
/// Counts the round's pickups; a new round starts them again.
/// </summary>
public class PickupCollector : MonoBehaviour
{
	/// <summary>
	/// A move longer than this in one frame is a placement, not a path through the pickups.
	/// </summary>
	private const float TeleportDistance = 5f;

	private List<int> _coinValueFactors = new List<int>();
	private List<Pickup> _inReach = new List<Pickup>();
	private Vector2 _lastCentre;
	private bool _hasLastCentre;

	public event Action<int> CollectedCoin;
	public event Action<Upgrades> CollectedPowerup;
	public event Action CollectedRewardToken;

	/// <summary>
	/// What a coin is worth times its value: 1, or the product of the factors added.
	/// </summary>
	public int CoinValueMultiplier
	{
		get
		{
			int multiplier = 1;
			foreach (int factor in _coinValueFactors)
			{
				multiplier *= factor;
			}
			return multiplier;
		}
	}

	public int PowerupsCollectedThisRound { get; private set; }
	public int RewardTokensCollectedThisRound { get; private set; }

	private Player Player
	{
		get { return GetComponent<Player>(); }
	}

	/// <summary>
	/// Multiplies the coins' value by pFactor until the same factor is removed.
	/// </summary>
	public void AddCoinValueFactor(int pFactor)
	{
		_coinValueFactors.Add(pFactor);
	}

	public void RemoveCoinValueFactor(int pFactor)
	{
		_coinValueFactors.Remove(pFactor);
	}

	public void OnCoinCollected(int pValue)
	{
		if (CollectedCoin != null)
		{
			CollectedCoin(pValue * CoinValueMultiplier);
		}
	}

	public void OnRewardTokenCollected()
	{
		RewardTokensCollectedThisRound++;
		PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
		stats.RewardTokensPickedUp++;
		stats.RewardTokensPickedUpSingleGame = Mathf.Max(stats.RewardTokensPickedUpSingleGame, RewardTokensCollectedThisRound);

		if (CollectedRewardToken != null)
		{
			CollectedRewardToken();
		}
	}

	protected void Start()
	{
		Player.GameContext.GameStarting += OnGameStarting;
	}

	private void OnGameStarting()
	{
		_coinValueFactors.Clear();
		PowerupsCollectedThisRound = 0;
		RewardTokensCollectedThisRound = 0;
	}

	protected void Update()
	{
		GameContext context = Player.GameContext;
		if (context.IsPaused || context.PickupGenerator == null)
		{
			return;
		}

		Vector2 centre = (Vector2)transform.position + new Vector2(0f, Player.Sprite.HalfHeight);
		Vector2 from = _hasLastCentre && (centre - _lastCentre).magnitude <= TeleportDistance ? _lastCentre : centre;
		_lastCentre = centre;
		_hasLastCentre = true;

		// Taking a pickup can change the lists, so the ones in reach are found first.
		_inReach.Clear();
		foreach (Pickup pickup in context.PickupGenerator.Pickups)
		{
			if (pickup != null && pickup.CanBeTaken && DistanceToPath(pickup.transform.position, from, centre) <= pickup.CollisionRadius)
			{
				_inReach.Add(pickup);
			}
		}

		foreach (Pickup pickup in _inReach)
		{
			Take(pickup);
		}
	}

	/// <summary>
	/// Powerups are reported with their type, coins too (Upgrades.Coin); reward tokens have their
	/// own event.
	/// </summary>
	private void Take(Pickup pPickup)
	{
		pPickup.Take(Player);
		if (!pPickup.HasBeenTaken || pPickup is RewardTokenPickup)
		{
			return;
		}

		if (!(pPickup is CoinPickup))
		{
			PowerupsCollectedThisRound++;
			PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
			stats.PowerupsPickedUp++;
			stats.PowerupsPickedUpSingleGame = Mathf.Max(stats.PowerupsPickedUpSingleGame, PowerupsCollectedThisRound);
		}

		if (CollectedPowerup != null)
		{
			CollectedPowerup(pPickup.Type);
		}
	}

	private static float DistanceToPath(Vector2 pPoint, Vector2 pFrom, Vector2 pTo)
	{
		Vector2 path = pTo - pFrom;
		Vector2 offset = pPoint - pFrom;
		float lengthSquared = path.x * path.x + path.y * path.y;
		float along = lengthSquared > 0f ? Mathf.Clamp01((offset.x * path.x + offset.y * path.y) / lengthSquared) : 0f;
		return (offset - path * along).magnitude;
	}
}
