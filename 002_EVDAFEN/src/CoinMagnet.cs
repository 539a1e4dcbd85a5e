using UnityEngine;

/// <summary>
/// Pulls the coins in reach to the player: each frame, every coin that can be taken within
/// AttractRadius of the middle of the figure starts flying to the player (CoinPickup.AttractTowards),
/// and the player's collector takes it when it arrives. The defaults are the medium magnet that
/// other powers switch on with themselves.
/// </summary>
public class CoinMagnet : Power
{
	/// <summary>
	/// Reach, units from the middle of the figure.
	/// </summary>
	public float AttractRadius = 3f;

	/// <summary>
	/// How fast a pulled coin speeds up, units per second squared.
	/// </summary>
	public float AttractAcceleration = 120f;

	protected Player _player;

	/// <summary>
	/// Makes a magnet from the prefab under the player and switches it on.
	/// </summary>
	public static CoinMagnet Activate(Player pPlayer, CoinMagnet pPrefab)
	{
		CoinMagnet magnet = (CoinMagnet)Instantiate(pPrefab);
		magnet.transform.parent = pPlayer.transform;
		magnet.transform.localPosition = Vector3.zero;
		magnet.SwitchOn(pPlayer);
		return magnet;
	}

	protected void Awake()
	{
		PowerType = PowerType.Magnet;
	}

	protected void SwitchOn(Player pPlayer)
	{
		SwitchOn(pPlayer.GameContext);
		_player = pPlayer;
	}

	public override void SwitchOff()
	{
		_player = null;
		base.SwitchOff();
	}

	protected virtual void Update()
	{
		if (_player == null || _player.GameContext.IsPaused)
		{
			return;
		}

		Vector2 centre = (Vector2)_player.transform.position + new Vector2(0f, _player.Sprite.HalfHeight);
		foreach (CoinPickup coin in _player.GameContext.PickupGenerator.CoinPickups)
		{
			if (coin.CanBeTaken && ((Vector2)coin.transform.position - centre).magnitude <= AttractRadius)
			{
				coin.AttractTowards(_player.transform, AttractAcceleration);
			}
		}
	}
}
