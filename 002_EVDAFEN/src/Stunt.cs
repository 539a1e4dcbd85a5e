using UnityEngine;
using System;
using EVDAFEN;


/// <summary>
/// A challenge instance; subclasses hook game events in OnGameStarted and unhook them in
/// OnGameEnded, and raise Completed through Complete.
/// </summary>
public abstract class Stunt : MonoBehaviour {
	public enum StuntCategory {
		Bubble,
		Floor,
		Coin,
		Play,
		Powerup,
		Money,
		Multiplayer,
		Accumulate
	}

	public string Id;
	public string IconId;
	public string NameStringId;
	public string DescriptionStringId;
	public StuntCategory Category;

	public int PointValue = 1;

	public event Action<Stunt> Completed;

	protected GameContext _gameContext;
	protected bool _hasBeenCompleted;
	protected StuntsProgress _stuntsProgress;
	protected bool _isNew;

	protected abstract void OnGameStarted();
	protected abstract void OnGameEnded();

	// Override this to determine if a stunt should be suggested to the player or not.
	// This is still checked regardless, in case the player still has the stunt from before it became unavailable.
	public virtual bool IsAvailable
	{
		get
		{
			return true;
		}
	}

	protected StuntsProgress StuntsProgress
	{
		get
		{
			if (_stuntsProgress == null)
			{
				_stuntsProgress = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress;
			}
			return _stuntsProgress;
		}
	}

	public bool IsCompleted
	{
		get
		{
			return _hasBeenCompleted;
		}
		set
		{
			// Complete--we deal with this case at a higher level since it is the common case
			_hasBeenCompleted = value;
		}
	}

	public bool IsNew
	{
		get
		{
			return _isNew;
		}
		set
		{
			// You can never become new
			if (!value)
			{
				_isNew = false;
			}
		}
	}

	public void ForceComplete()
	{
		Complete();
	}

	// Atomic number; i.e. what result comes out
	// Some stunts like Accumulate have this as their completed value. Others use GetPersistentProgressGoal.
	public int AddPersistentProgress(int pAddValue)
	{
		int value = StuntsProgress.GetStuntProgress(Id) + pAddValue;
		StuntsProgress.SetStuntProgress(Id, value);
		return value;
	}
	public virtual int GetPersistentProgressGoal()
	{
		return 0;
	}

	public void StartGame(GameContext pContext)
	{
		_gameContext = pContext;
		// Unsubscribed again on game end so each game adds exactly one handler.
		_gameContext.GameEnded += Internal_OnGameEnded;
		OnGameStarted();
	}

	private void Internal_OnGameEnded()
	{
		_gameContext.GameEnded -= Internal_OnGameEnded;
		OnGameEnded();
	}

	protected void Awake()
	{
		_isNew = true;
	}

	protected void Complete()
	{
		_hasBeenCompleted = true;
		if (Completed != null)
		{
			Completed(this);
		}
	}

	/// <summary>
	/// Progress still needed for stunts with a goal; 0 when the goal is 0, and negative once
	/// progress passes the goal.
	/// </summary>
	public int Remaining
	{
		get
		{
			int goal = GetPersistentProgressGoal();
			if (goal > 0)
			{
				return goal - StuntsProgress.GetStuntProgress(Id);
			}
			return 0;
		}
	}

	public virtual void OnLeftMyStuff()
	{}

	public virtual void OnCashedRewardToken()
	{}

	public virtual void OnSkippedStunt(Stunt pStunt)
	{}
}
