using System.Collections.Generic;
using EVDAFEN;

/// <summary>
/// What one round is played with: the tower layout and the boosters enabled for it. Each booster id
/// is held once.
/// </summary>
public class GameParameters
{
	private readonly ITowerLayout _towerLayout;
	private readonly HashSet<string> _enabledBoosters = new HashSet<string>();

	public GameParameters(ITowerLayout pTowerLayout)
	{
		_towerLayout = pTowerLayout;
	}

	public ITowerLayout TowerLayout
	{
		get { return _towerLayout; }
	}

	public IEnumerable<string> EnabledBoosters
	{
		get { return _enabledBoosters; }
	}

	public bool HasEnabledBooster(string pBoosterId)
	{
		return _enabledBoosters.Contains(pBoosterId);
	}

	public void EnableBooster(string pBoosterId)
	{
		_enabledBoosters.Add(pBoosterId);
	}

	public void DisableBooster(string pBoosterId)
	{
		_enabledBoosters.Remove(pBoosterId);
	}
}
