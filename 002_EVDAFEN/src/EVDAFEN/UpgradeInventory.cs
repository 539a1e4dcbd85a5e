using System;
using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// The level of each upgrade the player has bought (0 = not bought), and which upgrade was
	/// bought last and when.
	/// </summary>
	public class UpgradeInventory
	{
		/// <summary>
		/// Levels run from 0 to LevelCount - 1.
		/// </summary>
		private const int MaximumLevels = 6;

		/// <summary>
		/// The upgrade each per-level data type belongs to, for GetLevel&lt;T&gt;.
		/// </summary>
		private static readonly Dictionary<Type, Upgrades> UpgradeByDataType = new Dictionary<Type, Upgrades>
		{
			{ typeof(CoinValueUpgradeData), Upgrades.CoinValue },
			{ typeof(BigCoinUpgradeData), Upgrades.BigCoin },
			{ typeof(UmbrellaUpgradeData), Upgrades.Umbrella },
			{ typeof(WallWalkingUpgradeData), Upgrades.WallWalking },
			{ typeof(CartwheelUpgradeData), Upgrades.Cartwheel },
			{ typeof(MagnetUpgradeData), Upgrades.Magnet },
			{ typeof(IncreasedStartFloorUpgradeData), Upgrades.IncreasedStartFloor },
			{ typeof(SlowerCollapseUpgradeData), Upgrades.SlowerCollapse }
		};

		/// <summary>
		/// The upgrades of the powerup pickups, as opposed to coins and the tower.
		/// </summary>
		private static readonly Upgrades[] PowerupUpgrades =
		{
			Upgrades.BigCoin,
			Upgrades.Umbrella,
			Upgrades.WallWalking,
			Upgrades.Cartwheel,
			Upgrades.Magnet
		};

		private Dictionary<Upgrades, int> _levels = new Dictionary<Upgrades, int>();

		public UpgradeInventory()
		{
			ResetAll();
		}

		/// <summary>
		/// When the latest upgrade was bought; the Unix epoch if none was.
		/// </summary>
		public DateTime LatestUpgradeTime { get; private set; }

		/// <summary>
		/// The upgrade bought last; Coin if none was.
		/// </summary>
		public Upgrades LatestUpgradeType { get; private set; }

		/// <summary>
		/// The number of levels an upgrade has, level 0 included.
		/// </summary>
		public int LevelCount
		{
			get { return MaximumLevels; }
		}

		public int GetLevel(Upgrades pUpgrade)
		{
			int level;
			_levels.TryGetValue(pUpgrade, out level);
			return level;
		}

		/// <summary>
		/// The level of the upgrade whose per-level data is of type T, e.g. MagnetUpgradeData.
		/// </summary>
		public int GetLevel<T>()
		{
			Upgrades upgrade;
			if (!UpgradeByDataType.TryGetValue(typeof(T), out upgrade))
			{
				throw new ArgumentException("No upgrade uses the data type " + typeof(T));
			}
			return GetLevel(upgrade);
		}

		/// <summary>
		/// Sets the level and records this upgrade as the latest, bought now.
		/// </summary>
		public void SetLevel(Upgrades pUpgrade, int pLevel)
		{
			if (pLevel < 0)
			{
				throw new ArgumentOutOfRangeException("pLevel");
			}

			_levels[pUpgrade] = pLevel;
			LatestUpgradeTime = DateTime.Now;
			LatestUpgradeType = pUpgrade;
		}

		/// <summary>
		/// True once any powerup pickup has been bought; coin and tower upgrades do not count.
		/// </summary>
		public bool HasUpgradedAnyPowerup()
		{
			foreach (Upgrades upgrade in PowerupUpgrades)
			{
				if (GetLevel(upgrade) > 0)
				{
					return true;
				}
			}
			return false;
		}

		public void ResetAll()
		{
			_levels.Clear();
			LatestUpgradeTime = DateTimeExtensions.UnixEpoch;
			LatestUpgradeType = Upgrades.Coin;
		}

		/// <summary>
		/// Levels are written by upgrade name; only bought upgrades are stored.
		/// </summary>
		public JSON.JValue Serialize()
		{
			JSON.JValue levels = JSON.JValue.EmptyObject;
			foreach (KeyValuePair<Upgrades, int> entry in _levels)
			{
				if (entry.Value > 0)
				{
					levels[entry.Key.ToString()] = entry.Value;
				}
			}

			JSON.JValue json = JSON.JValue.EmptyObject;
			json["levels"] = levels;
			// As a double, so the seconds survive exactly; an int would pass through float.
			json["latestTime"] = new JSON.JValue((double)LatestUpgradeTime.ToUnixTime());
			json["latestType"] = LatestUpgradeType.ToString();
			return json;
		}

		/// <summary>
		/// Reads back what Serialize writes; a null value leaves nothing bought.
		/// </summary>
		public void Deserialize(JSON.JValue pJson)
		{
			ResetAll();

			if (!pJson.IsNull)
			{
				foreach (KeyValuePair<string, JSON.JValue> entry in pJson["levels"].KeyValuePairs)
				{
					_levels[(Upgrades)Enum.Parse(typeof(Upgrades), entry.Key)] = entry.Value;
				}
				LatestUpgradeTime = DateTimeExtensions.FromUnixTime((long)(double)pJson["latestTime"]);
				LatestUpgradeType = (Upgrades)Enum.Parse(typeof(Upgrades), (string)pJson["latestType"]);
			}
		}
	}
}
