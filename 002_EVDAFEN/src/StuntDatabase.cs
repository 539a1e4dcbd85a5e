using UnityEngine;

/// <summary>
/// Buyout cost fields are read elsewhere; FindStunt returns the first stunt with the Id, or null.
/// </summary>
public class StuntDatabase : ScriptableObject {
	public Stunt[] Stunts;

	public int BuyoutCoinCostBase;
	public int BuyoutCoinCostPerPoint;

	public Stunt FindStunt(string pId)
	{
		foreach (Stunt stunt in Stunts)
		{
			if (stunt.Id == pId)
			{
				return stunt;
			}
		}
		return null;
	}
}
