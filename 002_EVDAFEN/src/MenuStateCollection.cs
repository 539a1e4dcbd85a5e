/*
 * Owns every MenuState found under this object and runs one at a time. SwitchToState stores the
 * target in _nextState and asks the active state to LeaveState. On that state's LeftState event,
 * the collection deactivates it and, one frame later through uFuga, activates and enters the next
 * state. _nextState stays set until the EnteredState event, and further switches are refused until
 * then. PopupState remembers the current and previous states, so returning from a popup restores
 * PreviousStateName as it was before the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;

public class MenuStateCollection : MonoBehaviour
{
	public string StartingState = null;
	public BackgroundFade Background = null;

	protected MenuState _activeState = null;
	protected MenuState _nextState = null;
	protected MenuState _previousState = null;
	protected object _nextStateParameter = null;
	/// <summary>
	/// Keyed by MenuState.Name. Add in Awake throws if two child states share a name.
	/// </summary>
	protected Dictionary<string, MenuState> _subStates = new Dictionary<string, MenuState>();

	protected MenuState _prePopupPreviousState = null;
	protected MenuState _prePopupState = null;

	public bool HasActiveState { get { return _activeState != null; } }
	public MenuState ActiveState { get { return _activeState; } }
	public bool IsSwitchingStates { get { return _nextState != null; } }
	public string PreviousStateName { get { return _previousState == null ? string.Empty : _previousState.Name; } }

	protected void Awake()
	{
		// The true argument includes inactive children, so states that are disabled in the scene
		// are still registered.
		foreach(MenuState state in GetComponentsInChildren<MenuState>(true))
		{
			this._subStates.Add(state.Name, state);
			state.OnTakeOwnership(this);
		}
	}

	protected void Start()
	{
		// Deactivation waits one frame through uFuga, and the starting state is then entered half
		// a second later.
		uFuga.Instance.DelayToNextFrame(() =>
		{
			// disable all children
			foreach (KeyValuePair<string, MenuState> kv in this._subStates)
			{
				kv.Value.gameObject.SetActive(false);
			}

			if (!string.IsNullOrEmpty(StartingState))
			{
				StartCoroutine(this.CoEnteringStartingState(0.5f));
			}
		});
	}

	private IEnumerator CoEnteringStartingState(float pSeconds)
	{
		// Uses realtimeSinceStartup so the wait still ends when Time.timeScale is 0, as
		// PauseMenuState sets it.
		float timeToCall = Time.realtimeSinceStartup + pSeconds;
		while(Time.realtimeSinceStartup < timeToCall)
		{
			yield return 0;
		}

		this.EnterStartingState();
	}

	protected void EnterStartingState()
	{
		this.SwitchToState(this.StartingState);
	}

	public void PopupState(string pStateName, object pExtraParameter = null)
	{
		// Saves both the active and the previous state. EnterNextState restores _previousState
		// from these when the popup later returns to _prePopupState.
		this._prePopupPreviousState = this._previousState;
		this._prePopupState = this._activeState;
		this.SwitchToState(pStateName, pExtraParameter);
	}

	public void ExitPopupState()
	{
		if (this._prePopupState != null)
		{
			// Passes null, so the returning state gets no extra parameter.
			this.SwitchToState(this._prePopupState.Name, null);
		}
		else
		{
			// With no recorded state, the popup just leaves and no state is entered, because
			// _nextState stays null.
			this.ExitState();
		}
	}

	public void ExitPopupState(string pTargetState, object pExtraParameter = null)
	{
		// Redirects the return target. pTargetState becomes the pre-popup state and the old
		// pre-popup state becomes its previous one, so EnterNextState matches it and clears the
		// popup bookkeeping.
		this._prePopupPreviousState = this._prePopupState;
		this._prePopupState = this.GetState(pTargetState);
		this.SwitchToState(pTargetState, pExtraParameter);
	}
	
	public void SwitchToState(string pStateName, object pExtraParameter = null)
	{
		// A second request during a transition is dropped with a warning, whereas ExitState throws
		// in the same situation.
		if (this.IsSwitchingStates)
		{
			UnityEngine.Debug.LogWarning("Can't switch states in the middle of switching states");
			return;
		}

		MenuState nextState = this.GetState(pStateName);
		if (nextState == null)
		{
			throw new InvalidOperationException("There is no state with the name \"" + pStateName + "\"");
		}

		// Switching to the state that is already active does nothing, and pExtraParameter is
		// discarded.
		if (nextState == _activeState)
		{
			return;
		}

		this._nextState = nextState;
		this._nextStateParameter = pExtraParameter;
		
		// With an active state, the switch finishes later through LeftState. With none, the next
		// state is entered immediately.
		if (this._activeState != null)
		{
			this._activeState.LeftState += this.OnLeftActiveState;
			this._activeState.LeaveState();
		}
		else
		{
			this.EnterNextState();
		}
	}

	public void ExitState()
	{
		if (this.IsSwitchingStates)
		{
			throw new InvalidOperationException("Can't switch states while in the middle of switching states");
		}

		if (this._activeState != null)
		{
			this._activeState.LeftState += this.OnLeftActiveState;
			this._activeState.LeaveState();
		}
	}

	private void OnLeftActiveState(object pSender, EventArgs pArgs)
	{
		// Unsubscribes first, so the handler runs once per leave.
		this._activeState.LeftState -= this.OnLeftActiveState;
		this._previousState = this._activeState;
		// Restores the state's StartPosition before deactivating it. EnterNextState zeroes
		// localPosition when the state is entered again.
		this._previousState.transform.position = this._previousState.StartPosition;
		this._previousState.gameObject.SetActive(false);

		uFuga.Instance.DelayToNextFrame(this.EnterNextState);
	}

	private void EnterNextState()
	{
		if (_nextState != null)
		{
			// Returning to the pre-popup state restores the previous state from before the popup,
			// so PreviousStateName skips the popup, and then clears the popup bookkeeping.
			if (_nextState == _prePopupState)
			{
				_previousState = _prePopupPreviousState;
				_prePopupPreviousState = null;
				_prePopupState = null;
			}
			
			_activeState = _nextState;
			_activeState.gameObject.SetActive(true);
			_activeState.transform.localPosition = Vector3.zero;
			
			_activeState.EnteredState += OnEnteredActiveState;
			_activeState.EnterState(_nextStateParameter);

			// The background follows the new state's WantsDarkBackground right after EnterState.
			Background.ShouldBeVisible = _activeState.WantsDarkBackground;
		}
		else
		{
			_activeState = null;
		}
	}

	private void OnEnteredActiveState(object pSender, EventArgs pArgs)
	{
		_activeState.EnteredState -= OnEnteredActiveState;

		// Clearing _nextState here ends IsSwitchingStates, so a state has to raise EnteredState
		// before any further switch is accepted.
		this._nextState = null;
		this._nextStateParameter = null;
	}

	protected MenuState GetState(string pStateName)
	{
		MenuState state;
		// Unknown names return null, and SwitchToState turns that into an exception.
		if (this._subStates.TryGetValue(pStateName, out state))
		{
			return state;
		}
		return null;
	}
}
