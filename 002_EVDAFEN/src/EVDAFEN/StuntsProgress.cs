/*
 * Tracks stunts by id in two maps: active stunts with their progress value, games played and start
 * time, and a count of how often each stunt was completed. BeginStunt makes a stunt active,
 * SetStuntProgress and IncreaseGamesPlayed update it, and AbandonStunt or CompleteStunt removes
 * it; CompleteStunt also logs a metrics event and raises the completion count. Queries for an id
 * that is not active return 0 or null. Serialize writes a "progress" object and a "completed"
 * object, and Deserialize also accepts older shapes of both.
 */
using System;
using System.Collections.Generic;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	public class StuntsProgress
	{

		private Dictionary<string, Progress> _stuntProgress 
			= new Dictionary<string, Progress>();

		private Dictionary<string, int> _stuntsCompleted 
			= new Dictionary<string, int>();

		public void Reset()
		{
			_stuntProgress.Clear();
			_stuntsCompleted.Clear();
		}

		public IEnumerable<string> ActiveStuntIds 
		{ 
			get 
			{
				// Returns the live key collection. Calling BeginStunt, AbandonStunt or
				// CompleteStunt while enumerating it makes the enumeration throw
				// InvalidOperationException, so copy the ids first.
				return _stuntProgress.Keys;
			} 
		}
		
		public int CompletedStuntsCount 
		{
			// Counts distinct ids in the completed map, not total completions: one stunt finished
			// three times counts as 1.
			get { return _stuntsCompleted.Count; }	
		}
		
		public bool HasActiveStunt(string pStuntId)
		{
			return _stuntProgress.ContainsKey(pStuntId);
		}
		
		public void BeginStunt(string pStuntId) 
		{
			// A stunt that is already active keeps its start time, progress and games played.
			if (!_stuntProgress.ContainsKey(pStuntId))
			{
				_stuntProgress[pStuntId] = new Progress() { Started = DateTime.Now };
			}
		}

		public void AbandonStunt(string pStuntId) 
		{
			if (_stuntProgress.ContainsKey(pStuntId))
			{
				_stuntProgress.Remove(pStuntId);
			}
		}
		
		public void CompleteStunt(string pStuntId) 
		{
			if (_stuntProgress.ContainsKey(pStuntId))
			{
                // The event is logged before removal because the games-played figure comes from
                // the active entry.
                IcyTowerMetrics.LogEvent("Stunt_Completed", new Dictionary<string, string>() 
                { 
                    {"Stunt", pStuntId}, 
                    {"GamesPlayed", _stuntProgress[pStuntId].GamesPlayed.ToString()} 
                });

				_stuntProgress.Remove(pStuntId);
				// Completing the same stunt again after a new BeginStunt raises its count, for
				// example from 1 to 2.
				if (_stuntsCompleted.ContainsKey(pStuntId))
				{
					_stuntsCompleted[pStuntId]++;
				}
				else
				{
					_stuntsCompleted.Add(pStuntId, 1);
				}
			}
		}
		
		public int GetStuntProgress(string pStuntId)
		{
			Progress progress;
			if (!_stuntProgress.TryGetValue(pStuntId, out progress)) return 0;
			return progress.ProgressValue;
		}
		
		public void SetStuntProgress(string pStuntId, int pProgress)
		{
			// Progress for a stunt that is not active is dropped, not stored.
			if (_stuntProgress.ContainsKey(pStuntId))
			{
				_stuntProgress[pStuntId].ProgressValue = pProgress;
			}
		}
		
		public void IncreaseGamesPlayed()
		{
			// Progress is a class, so changing it through the enumerator updates the stored entry;
			// every active stunt gains one game.
			foreach (var progressVal in _stuntProgress)
			{
				progressVal.Value.GamesPlayed++;
			}
		}
		
		public int GetGamesPlayed(string pStuntId)
		{
			Progress progress;
			if (!_stuntProgress.TryGetValue(pStuntId, out progress)) return 0;
			return progress.GamesPlayed;	
		}

		public DateTime? GetStarted(string pStuntId)
		{
			Progress progress;
			if (!_stuntProgress.TryGetValue(pStuntId, out progress)) return null;
			return progress.Started;
		}
		
		public bool HasCompleted(string pStuntId)
		{
			return GetCompleteCount(pStuntId) > 0;
		}
		
		public int GetCompleteCount(string pStuntId)
		{
			int completes;
			if (!_stuntsCompleted.TryGetValue(pStuntId, out completes)) return 0;
			return completes;
		}
		
		public JValue Serialize()
		{
			
			JValue globalSerialized = JValue.EmptyObject;
			JValue progress = JValue.EmptyObject;
			foreach (var prog in _stuntProgress)
			{
				 JValue progressItem = JValue.EmptyObject;
				progressItem["progress"] = prog.Value.ProgressValue;
				progressItem["gamesPlayed"] = prog.Value.GamesPlayed;
				// The start time is saved as int Unix seconds.
				progressItem["started"] = (int)prog.Value.Started.ToUnixTime();

				progress[prog.Key] = progressItem;
			}
			globalSerialized["progress"] = progress;
			
			JValue completed = JValue.EmptyObject;
			foreach (var comp in _stuntsCompleted)
			{
				completed[comp.Key] = comp.Value;
			}
			globalSerialized["completed"] = completed;
			
			return globalSerialized;
		}

		public void Deserialize(JValue pJson)
		{
			// Clears the maps first so loaded data replaces the current state instead of merging
			// with it; a null argument leaves both maps empty.
			Reset();
			if (!pJson.IsNull && !pJson["progress"].IsNull)
			{
				foreach (var progressEntry in pJson["progress"].KeyValuePairs)
				{
					// A bare number is an older progress-only entry; its games played start at 0
					// and its start time at now.
					if (progressEntry.Value.IsNumber)
					{
						_stuntProgress[progressEntry.Key] = new Progress()
						{
							ProgressValue = (int)progressEntry.Value,
							GamesPlayed = 0,
							Started = DateTime.Now
						};
					}
					else
					{
						// A stored start of 0 is read as now.
						int started = (int)progressEntry.Value["started"];
						_stuntProgress[progressEntry.Key] = new Progress()
						{
							ProgressValue = (int)progressEntry.Value["progress"],
							GamesPlayed = (int)progressEntry.Value["gamesPlayed"],
							Started = started == 0 ? DateTime.Now : DateTimeExtensions.FromUnixTime(started)
						};
					}
				}
			}
			if (!pJson.IsNull && !pJson["completed"].IsNull)
			{
				foreach (var compEntry in pJson["completed"].KeyValuePairs)
				{
					// A boolean completion is read as a count of 1 for true and 0 for false.
					if (compEntry.Value.IsBoolean)
					{
						_stuntsCompleted[compEntry.Key] = ((bool)compEntry.Value) ? 1 : 0;
					}
					else
					{
						_stuntsCompleted[compEntry.Key] = (int)compEntry.Value;	
					}
				}
			}
		}
		
		/// <summary>
		/// Holds the mutable data of one active stunt; because it is a reference type, entries can
		/// be changed in place inside the dictionary.
		/// </summary>
		private class Progress
		{
			public int ProgressValue;
			public int GamesPlayed;
            public DateTime Started;
		}
		
	}
}
