using System;
using System.Collections.Generic;

/// <summary>
/// Holds the pickups in play, for whatever collects or attracts them.
/// </summary>
public interface IPickupProvider
{
	/// <summary>
	/// Raised with its height when a coin that was never taken leaves play.
	/// </summary>
	event Action<float> RecycleUntakenCoin;

	/// <summary>
	/// The coins in play.
	/// </summary>
	LinkedList<CoinPickup> CoinPickups { get; }

	/// <summary>
	/// Every pickup in play, coins included.
	/// </summary>
	LinkedList<Pickup> Pickups { get; }
}
