/*
 * Gauge segment that shows one of three named sprites from its tk2dSprite's collection to match
 * its state.
 */
using UnityEngine;

public class LevelGaugeSegment : MonoBehaviour {
	public enum State {
		Disabled,
		Inactive,
		Active
	}
	
	public string DisabledSprite;
	public string InactiveSprite;
	public string ActiveSprite;
	
	protected tk2dSprite _sprite;
	protected State _currentState;
	
	public State CurrentState {
		get { return _currentState; }
		set {
			_currentState = value;
			// A state set while no sprite has been found is stored but does not change any sprite,
			// and nothing re-applies it later.
			if (_sprite != null) {
				switch (_currentState)
				{
				case State.Disabled: SwitchToSprite(DisabledSprite); break;
				case State.Inactive: SwitchToSprite(InactiveSprite); break;
				case State.Active: SwitchToSprite(ActiveSprite); break;
				}
			}
		}
	}

	protected void Awake() {
		_sprite = GetComponent<tk2dSprite>();
	}
	
	protected void SwitchToSprite(string pName) {
		if (_sprite != null) {
			_sprite.spriteId = _sprite.collection.GetSpriteIdByName(pName);
		}
	}
}
