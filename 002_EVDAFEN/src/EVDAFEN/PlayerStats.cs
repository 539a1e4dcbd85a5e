/*
 * Keeps a player's cumulative counters and bests and converts them to and from JSON through one
 * shared member list. Serialize and Deserialize each build a SimpleJSerializer in the matching
 * direction and run InternalSerialize, which binds every field to its key by reference, so a field
 * added there is both written and read. Floor records per speedup index live in a dictionary whose
 * entries RegisterHighestFloorOnSpeedupRecord only raises.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using EVDAFEN.JSON;

namespace EVDAFEN
{

	public class PlayerStats
	{
		
		//-- Aggregational stats
		public int TimesJumped;
		public int FloorsClimbed;//physical height gain
		public int MostCoinsUsingUmbrella;
		public int MostCoinsUsingWallwalk;
		public int MostCoinsUsingMagnet;
		public int HighestFloorWithoutCoins;
		public int HighestFall;//Per jump

		//--Game behavior
		public int SessionsStarted;
		public int SessionsQuit;

		public int PowerupsPickedUp;
		public int PowerupsPickedUpSingleGame;

		public int RewardTokensPickedUp;
		public int RewardTokensPickedUpSingleGame;

		public int LongestJumpStreakSingle;
		public int LongestJumpStreakDouble;
		public int LongestJumpStreakTriple;
		public int LongestJumpStreakQuadruple;
		public int BoosterUsesRocket;
		public int BoosterUsesDoubleCoins;
		public int BoosterUsesKickback;
		public int BoosterUsesQuickFix;
		public int BoosterUsesCoinucopia;
		public int BoosterUsesPowerShower;
		
		/// <summary>
		/// Maps a speedup index to the highest floor reached with it; an index that was never
		/// recorded reads as 0.
		/// </summary>
		protected Dictionary<int, int> _speedupFloorRecords = new Dictionary<int, int>();

		public PlayerStats()
		{
			
		}

		public void RegisterHighestFloorOnSpeedupRecord(int pSpeedupIndex, int pFloor)
		{
			// Keeps the larger of the stored floor and the new one. With 12 stored for index 2,
			// registering 9 keeps 12 and registering 15 stores 15.
			_speedupFloorRecords[pSpeedupIndex] = Mathf.Max(GetHighestFloorOnSpeedupRecord(pSpeedupIndex), pFloor);
		}

		public int GetHighestFloorOnSpeedupRecord(int pSpeedupIndex)
		{
            int highestFloor = 0;

            // TryGetValue sets the out value to 0 when the key is missing, so an absent index
            // reports floor 0.
            _speedupFloorRecords.TryGetValue(pSpeedupIndex, out highestFloor);
			return highestFloor;
		}

		public JValue Serialize()
		{
			SimpleJSerializer serializer = new SimpleJSerializer(JValue.EmptyObject, SimpleJSerializer.SerializationMode.SerializeToJSON);
			InternalSerialize(serializer);
			return serializer.Object;
		}

		public void Deserialize(JValue pJson)
		{
			// Anything other than a JSON object, such as a null section, leaves the current values
			// unchanged.
			if (pJson.IsObject)
			{
				SimpleJSerializer serializer = new SimpleJSerializer(pJson, SimpleJSerializer.SerializationMode.SerializeFromJSON);
				InternalSerialize(serializer);
			}
		}

		/// <summary>
		/// The key strings are the saved format, and the same list of calls runs in both
		/// directions. If a key is renamed, values saved under the old key are no longer matched by
		/// it.
		/// </summary>
		protected void InternalSerialize(SimpleJSerializer ser)
		{
			ser.Serialize("timesJumped", ref TimesJumped);
			ser.Serialize("floorsClimbed", ref FloorsClimbed);
			ser.Serialize("mostCoinsUmbrella", ref MostCoinsUsingUmbrella);
			ser.Serialize("mostCoinsWallwalk", ref MostCoinsUsingWallwalk);
			ser.Serialize("mostCoinsMagnet", ref MostCoinsUsingMagnet);
			ser.Serialize("highestFloorWithoutCoins", ref HighestFloorWithoutCoins);
			ser.Serialize("highestFall", ref HighestFall);
			
			ser.Serialize("sessionsStarted", ref SessionsStarted);
			ser.Serialize("sessionsQuit", ref SessionsQuit);
			
			ser.Serialize("powerupsPickedUp", ref PowerupsPickedUp);
			ser.Serialize("powerupsPickedUpSingleGame", ref  PowerupsPickedUpSingleGame);
			
			ser.Serialize("rewardTokensPickedUp", ref  RewardTokensPickedUp);
			ser.Serialize("rewardTokensPickedUpSingleGame", ref  RewardTokensPickedUpSingleGame);

			ser.Serialize("streak1", ref LongestJumpStreakSingle);
			ser.Serialize("streak2", ref LongestJumpStreakDouble);
			ser.Serialize("streak3", ref LongestJumpStreakTriple);
			ser.Serialize("streak4", ref LongestJumpStreakQuadruple);
			
			ser.Serialize("boosterUsesRocket", ref BoosterUsesRocket);
			ser.Serialize("boosterUsesDoubleCoins", ref BoosterUsesDoubleCoins);
			ser.Serialize("boosterUsesKickback", ref BoosterUsesKickback);
			ser.Serialize("boosterUsesQuickFix", ref BoosterUsesQuickFix);
			ser.Serialize("boosterUsesPowerShower", ref BoosterUsesPowerShower);
			ser.Serialize("boosterUsesCoinucopia", ref BoosterUsesCoinucopia);
			
			ser.Serialize("speedupFloorRecords", ref _speedupFloorRecords);
		}
	}
}
