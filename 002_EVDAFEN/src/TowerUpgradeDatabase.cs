/*
 * Looks up upgrade data by type. The first upgrade whose DataType exactly equals T serves the
 * request, and an unknown type throws.
 */
using System;
using UnityEngine;

public class TowerUpgradeDatabase : ScriptableObject
{
	public TowerUpgrade[] TowerUpgrades;
	
	public T GetUpgradeData<T>() where T : class
	{
		foreach (TowerUpgrade towerUpgrade in TowerUpgrades)
		{
			if (typeof(T).Equals(towerUpgrade.DataType))
			{
				return towerUpgrade.GetUpgradeData<T>();
			}
		}
		
		throw new IndexOutOfRangeException("TowerUpgrade datatype was not found " + typeof(T));
	}
}
