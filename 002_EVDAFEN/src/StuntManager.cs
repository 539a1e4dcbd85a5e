using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EVDAFEN;

public class StuntManager : MonoBehaviour
{
	public StuntDatabase Database;
	public GameContext GameContext;

	public int MaxSimultaneousStunts
	{
		get
		{
			// Only one stunt is offered until at least one has been completed.
			return HasShownTutorial ? 3 : 1;
		}
	}

	protected List<Stunt> _activeStunts = new List<Stunt>();
	public IEnumerable<Stunt> ActiveStunts
	{
		get
		{
			return _activeStunts;
		}
	}

	public IEnumerable<Stunt> CompletedStunts
	{
		get
		{
			List<Stunt> result = new List<Stunt>();
			foreach (Stunt stunt in _activeStunts)
			{
				if (stunt.IsCompleted)
				{
					result.Add(stunt);
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Completed stunts are unhooked and destroyed, then the free slots are refilled.
	/// </summary>
	public void RemoveCompletedStunts()
	{
		List<Stunt> newStunts = new List<Stunt>();
		foreach (Stunt stunt in _activeStunts)
		{
			if (stunt.IsCompleted)
			{
				stunt.Completed -= OnStuntCompleted;
				Destroy(stunt.gameObject);
			}
			else
			{
				newStunts.Add(stunt);
			}
		}
		_activeStunts = newStunts;
		FillUpStunts();
	}

	public void ClearNewStatus()
	{
		foreach (Stunt stunt in _activeStunts)
		{
			stunt.IsNew = false;
		}
	}

	private bool _isEnabled;
	public void SetEnabled(bool pIsStuntsEnabled)
	{
		_isEnabled = pIsStuntsEnabled;
	}

	public void Reload()
	{
		foreach (Stunt stunt in _activeStunts)
		{
			stunt.Completed -= OnStuntCompleted;
			Destroy(stunt.gameObject);
		}
		_activeStunts.Clear();
		LoadActiveStuntsFromProfile();
	}

	protected void Start()
	{
		GameContext.GameStarting += OnGameStarted;
		LoadActiveStuntsFromProfile();
	}

	protected void OnGameStarted()
	{
		if (!_isEnabled)
		{
			return;
		}

		foreach (Stunt stunt in _activeStunts)
		{
			stunt.StartGame(GameContext);
		}
	}

	public bool HasShownTutorial
	{
		get
		{
			// Lack of explicit handling for tutorial completion state: A player VERY early in the game might have completed
			// a stunt before completing the first one (which unlocks stunts) but of course there's no way to reach this level
			// of skill before having played the tutorial.
			return EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress.CompletedStuntsCount >= 1;
		}
	}

	protected void LoadActiveStuntsFromProfile()
	{
		StuntsProgress progress = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress;
		List<string> missingStuntIds = new List<string>();
		// Ids no longer in the database are abandoned in progress after the loop rather than
		// activated.
		foreach (string id in progress.ActiveStuntIds)
		{
			Stunt stunt = Database.FindStunt(id);
			if (stunt == null)
			{
				Debug.LogWarning("Player has progress in a stunt that doesn't exist in the database");
				missingStuntIds.Add(id);
				continue;
			}

			ActivateStunt(stunt);
		}

		// Remove from progress after loop, since we can't modify a collection while
		// iterating over it.
		foreach (string id in missingStuntIds)
		{
			progress.AbandonStunt(id);
		}

		FillUpStunts();
	}

	protected void ActivateStunt(Stunt pPrefab)
	{
		// Each active stunt is its own instance parented under the manager, so destroying it never
		// touches the database prefab.
		Stunt instance = Instantiate(pPrefab) as Stunt;
		instance.transform.parent = this.transform;
		instance.Completed += OnStuntCompleted;

		_activeStunts.Add(instance);
	}

	public event System.Action<Stunt> StuntCompleted;

	protected void OnStuntCompleted(Stunt pStunt)
	{
		// Unsubscribed at once, so a stunt reports completion to the manager only once.
		pStunt.Completed -= OnStuntCompleted;

		if (StuntCompleted != null)
		{
			StuntCompleted(pStunt);
		}
	}

	public void LeftMyStuff()
	{
		foreach (Stunt stunt in _activeStunts)
		{
			stunt.OnLeftMyStuff();
		}
	}

	public void CashedRewardToken()
	{
		foreach (Stunt stunt in _activeStunts)
		{
			stunt.OnCashedRewardToken();
		}
	}

	public void SignalStuntSkipped(Stunt pStunt)
	{
		foreach (Stunt stunt in _activeStunts)
		{
			stunt.OnSkippedStunt(pStunt);
		}
	}

	public bool HasCompletedStunts
	{
		get
		{
			foreach (Stunt stunt in _activeStunts)
			{
				if (stunt.IsCompleted)
				{
					return true;
				}
			}
			return false;
		}
	}

	public Stunt GetFirstCompletedStunt()
	{
		foreach (Stunt stunt in _activeStunts)
		{
			if (stunt.IsCompleted)
			{
				return stunt;
			}
		}
		return null;
	}

	/// <summary>
	/// Fills free slots in order of preference: the first eligible stunt while only one slot
	/// exists, then an accumulate stunt if none is held, then a stunt from another category, then
	/// any eligible one; stops when nothing qualifies and saves only on change.
	/// </summary>
	public void FillUpStunts()
	{
		StuntsProgress progress = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress;
		bool changed = false;

		// Decide if we need an accumulate stunt. If we do not have one, we should give one
		// to make progress in them faster.
		bool haveAccumulate = false;
		foreach (Stunt s in _activeStunts)
		{
			if (s.IsAvailable && s.Category == Stunt.StuntCategory.Accumulate)
			{
				haveAccumulate = true;
				break;
			}
		}

		while (_activeStunts.Count < MaxSimultaneousStunts)
		{
			Stunt newStunt = null;
			if ((newStunt == null) && (MaxSimultaneousStunts == 1))
			{
				foreach (Stunt stuntPrefab in Database.Stunts)
				{
					if (IsEligibleStunt(stuntPrefab))
					{
						newStunt = stuntPrefab;
						break;
					}
				}
			}

			if ((newStunt == null) && (!haveAccumulate))
			{
				// The accumulate search gives up after the fifth eligible stunt seen.
				int tries = 5;
				foreach (Stunt stuntPrefab in Database.Stunts)
				{
					if (IsEligibleStunt(stuntPrefab))
					{
						--tries;
						if (stuntPrefab.Category == Stunt.StuntCategory.Accumulate)
						{
							newStunt = stuntPrefab;
							haveAccumulate = true;
							break;
						}
					}

					if (tries <= 0)
					{
						break;
					}
				}
			}

			if (newStunt == null)
			{
				int tries = 5;

				// Choose one stunt from a different category from the ones we already have. This
				// increases the variation, meeting the following goal:
				//
				// First, return an eligible stunt from a different category from what we already have. Give it 5 tries to find something.
				foreach (Stunt stuntPrefab in Database.Stunts)
				{
					if (tries <= 0)
					{
						break;
					}

					if (IsEligibleStunt(stuntPrefab))
					{
						--tries;
						foreach (Stunt activeStunt in _activeStunts)
						{
							if (activeStunt.Category == stuntPrefab.Category)
							{
								continue;
							}
						}

						newStunt = stuntPrefab;
						break;
					}
				}
			}

			if (newStunt == null)
			{
				// Second, return the first eligible stunt from any category.
				foreach (Stunt stuntPrefab in Database.Stunts)
				{
					if (IsEligibleStunt(stuntPrefab))
					{
						newStunt = stuntPrefab;
						break;
					}
				}
			}

			if (newStunt != null)
			{
				ActivateStunt(newStunt);
				progress.BeginStunt(newStunt.Id);
				changed = true;
			}
			else
			{
				break;
			}
		}

		if (changed)
		{
			EVDAFEN.PlayerProfileRegistry.Instance.SaveProfiles();
		}
	}

	/// <summary>
	/// Eligible when not active, available, of a category not already held, and completed no more
	/// often than the least completed inactive available stunt.
	/// </summary>
	protected bool IsEligibleStunt(Stunt pStunt)
	{
		StuntsProgress progress = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress;

		// If player is already doing stunt, it is disqualified
		if (progress.HasActiveStunt(pStunt.Id) || !pStunt.IsAvailable)
		{
			return false;
		}

		// If player already has stunt with same category
		foreach (Stunt existingStunt in _activeStunts)
		{
			if (existingStunt.Category == pStunt.Category)
			{
				return false;
			}
		}

		// Disallow stunts which are more complete than others.
		int minCompleteCount = int.MaxValue;
		foreach (Stunt otherStunt in Database.Stunts)
		{
			if (!progress.HasActiveStunt(otherStunt.Id) && otherStunt.IsAvailable)
			{
				minCompleteCount = Mathf.Min(minCompleteCount, progress.GetCompleteCount(otherStunt.Id));
			}
		}

		if (progress.GetCompleteCount(pStunt.Id) != minCompleteCount)
		{
			return false;
		}

		return true;
	}
}
