/*
 * Upgrade whose per-level data is an IncreasedStartFloorUpgradeData holding a start floor.
 */
using System;
using UnityEngine;

public class IncreasedStartFloorTowerUpgrade : TowerUpgrade
{
	public IncreasedStartFloorUpgradeData[] UpgradeData;
	
	public IncreasedStartFloorTowerUpgrade()
	{
		_dataType = typeof(IncreasedStartFloorUpgradeData);
	}
	
	public override T GetUpgradeData<T>()
	{
		// The active profile's level for T indexes UpgradeData directly: level 0 reads the first
		// entry, and a level past the end of the array throws.
		int level = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.GetLevel<T>();
		return (T)Convert.ChangeType(UpgradeData[level], typeof(T));
	}
}

[Serializable]
public class IncreasedStartFloorUpgradeData
{
	public int StartFloor;
}
