/*
 * Counts up the current round's score through NumericCounter's ticking display.
 */
using UnityEngine;
using EVDAFEN;

public class ScoreCounter : NumericCounter
{
	public GameContext GameContext;

	protected override int Value
	{
		get
		{
			return GameContext.ScoreThisRound;
		}
	}
}
