/*
 * Base asset for tower upgrades. Derived classes set the data type they serve and override
 * GetUpgradeData; the base version always throws.
 */
using System;
using UnityEngine;

public class TowerUpgrade : ScriptableObject
{
	protected Type _dataType;
	
	public Type DataType { get { return _dataType; } }
	
	public virtual T GetUpgradeData<T>() where T : class
	{
		throw new NotSupportedException("Upgrade data is provided by derived upgrades only");
	}
	
}
