/*
 * Counter that shows the coins collected this round, plus a label showing the player's coin
 * multiplier as "NX". The label appears only while the multiplier is above 1.
 */
using EVDAFEN;
using UnityEngine;

public class IngameCoinCounter : NumericCounter {
	public GameContext GameContext;
	public tk2dTextMesh MultiplierLabel;

	protected int _lastSeenMultiplier = 0;

	protected override int Value {
		get { return GameContext.CoinsCollectedThisRound; }
	}

	protected void Update(){
		base.Update();

		// The label text is set only when the multiplier changes; starting from 0 makes the first
		// frame count as a change.
		if(GameContext.Player.PickupCollector.CoinValueMultiplier != _lastSeenMultiplier){
			_lastSeenMultiplier = GameContext.Player.PickupCollector.CoinValueMultiplier;
			Debug.Log("Last multiplier is " + _lastSeenMultiplier);

			if(_lastSeenMultiplier > 1){
				MultiplierLabel.gameObject.SetActive(true);
				MultiplierLabel.text = _lastSeenMultiplier.ToString() + "X";
				MultiplierLabel.Commit();
			}
		}

		// This runs every frame, so a label that starts active is hidden as soon as the multiplier
		// is 1 or less.
		if(_lastSeenMultiplier <= 1 && MultiplierLabel.gameObject.activeInHierarchy){
			MultiplierLabel.gameObject.SetActive(false);
		}
	}
}
