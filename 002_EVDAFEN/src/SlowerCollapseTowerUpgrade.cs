/*
 * Upgrade whose per-level data is a SlowerCollapseUpgradeData. The active profile's upgrade level
 * for T is used directly as an index into UpgradeData.
 */
using System;
using UnityEngine;

public class SlowerCollapseTowerUpgrade : TowerUpgrade
{
	public SlowerCollapseUpgradeData[] UpgradeData;
	
	public SlowerCollapseTowerUpgrade()
	{
		_dataType = typeof(SlowerCollapseUpgradeData);
	}
	
	public override T GetUpgradeData<T>()
	{
		int level = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.GetLevel<T>();
		return (T)Convert.ChangeType(UpgradeData[level], typeof(T));
	}
}
