/*
 * Completes the stunt once coin values collected across games reach CoinsToAccumulate, adding each
 * value to saved progress while subscribed between game start and game end.
 */
using UnityEngine;
using EVDAFEN;

public class AccumulateCoinsStunt : Stunt {
	public int CoinsToAccumulate;

	protected override void OnGameStarted() {
		_gameContext.CoinCollected += OnCoinCollected;
	}

	protected override void OnGameEnded() {
		_gameContext.CoinCollected -= OnCoinCollected;
	}

	public override int GetPersistentProgressGoal() {
		return CoinsToAccumulate;
	}

	protected void OnCoinCollected(int pValue) {
		int progress = AddPersistentProgress(pValue);
		if (!IsCompleted && progress >= CoinsToAccumulate) {
			Complete();
		}
	}
}
