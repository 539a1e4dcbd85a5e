using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The in-round effect of a booster, an asset that the booster manifest refers to. It takes
	/// effect when the round's countdown ends (<see cref="Apply"/>) and counts the booster's use in
	/// the stats; a field left at its default has no effect.
	/// </summary>
	public class BoosterGameplayEffect : ScriptableObject
	{
		/// <summary>
		/// Coin rows come this many times as often (Coinucopia).
		/// </summary>
		public float CoinSpawnFrequency = 1f;

		/// <summary>
		/// Powerups come this many times as often (PowerShower).
		/// </summary>
		public float PowerupSpawnFrequency = 1f;

		/// <summary>
		/// Coins are worth this many times as much for the round (DoubleCoins).
		/// </summary>
		public int CoinValueFactor = 1;

		/// <summary>
		/// The death line rises at this share of its speed (QuickFix).
		/// </summary>
		public float DeathLineSpeedFactor = 1f;

		/// <summary>
		/// The player rockets up this many floors, through columns of coins (the shortcuts, Rocket).
		/// </summary>
		public int ShortcutFloors;

		/// <summary>
		/// The first fall below the death line kicks the player back up instead of ending the round
		/// (Kickback).
		/// </summary>
		public bool RescuesFromDeath;

		/// <summary>
		/// Takes effect in the round of pGameContext; pBoosterId's tray icon hides when a one-time
		/// effect is spent.
		/// </summary>
		public void Apply(GameContext pGameContext, string pBoosterId)
		{
			PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
			if (CoinSpawnFrequency != 1f)
			{
				pGameContext.PickupGenerator.CoinFormationSpawnFrequency *= CoinSpawnFrequency;
				stats.BoosterUsesCoinucopia++;
			}
			if (PowerupSpawnFrequency != 1f)
			{
				pGameContext.PickupGenerator.PowerupSpawnFrequency *= PowerupSpawnFrequency;
				stats.BoosterUsesPowerShower++;
			}
			if (CoinValueFactor != 1)
			{
				pGameContext.Player.PickupCollector.AddCoinValueFactor(CoinValueFactor);
				stats.BoosterUsesDoubleCoins++;
			}
			if (DeathLineSpeedFactor != 1f)
			{
				pGameContext.RisingDeathLine.SpeedFactor *= DeathLineSpeedFactor;
				stats.BoosterUsesQuickFix++;
			}
			if (ShortcutFloors > 0)
			{
				ShortcutPower shortcut = new GameObject("Shortcut").AddComponent<ShortcutPower>();
				shortcut.transform.parent = pGameContext.Player.transform;
				shortcut.transform.localPosition = Vector3.zero;
				shortcut.RemoveCollidingPowerFromPlayer(pGameContext.Player);
				shortcut.SwitchOn(pGameContext.Player, ShortcutFloors, pBoosterId);
				stats.BoosterUsesRocket++;
			}
			if (RescuesFromDeath)
			{
				pGameContext.SetRescueFromDeath(pBoosterId);
				stats.BoosterUsesKickback++;
			}
		}
	}
}
