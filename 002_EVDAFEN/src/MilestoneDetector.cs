/*
 * Raises MilestoneReached whenever the player climbs into a new milestone band, where a band is
 * the floor level divided by the tower's milestone spacing. Tracking restarts on each GameStarted
 * and stops on GameEnded.
 */
using UnityEngine;

public class MilestoneDetector : MonoBehaviour
{
	public GameContext GameContext;

    public System.Action<int, float> MilestoneReached;

    protected int _currentMilestone = 0;
    protected bool _isStarted = false;
	
	// Use this for initialization
	protected void Start ()
    {
	    ResetMilestone();

        GameContext.GameStarted += () =>
            {
                ResetMilestone();
            };
        
        GameContext.GameEnded += () =>
            {
                _isStarted = false;
            };

	}
	
	protected void ResetMilestone()
    {
	    if (GameContext.CurrentGameParameters == null)
            return;

        _isStarted = true;

        // Integer division, so with a spacing of 50, floor level 120 gives band 2; the starting
        // band comes from the floor level at height zero.
        _currentMilestone = GameContext.TowerLayout.GetFloorLevelAtHeight(0) / GameContext.TowerLayout.MilestoneFloorSpacing;
	}

	protected void Update ()
    {
	    if (GameContext.TowerLayout == null || !_isStarted)
            return;
        
	    var playerLevel = GameContext.TowerLayout.GetFloorLevelAtHeight(GameContext.Player.Movement.Position.y) / GameContext.TowerLayout.MilestoneFloorSpacing;

	    // Only climbing fires the event; if several bands are crossed in one frame it fires once,
	    // with the highest band.
	    if (_currentMilestone < playerLevel)
	    {
	        if (MilestoneReached != null)
                MilestoneReached(playerLevel, GameContext.Player.Movement.Position.y);

	        _currentMilestone = playerLevel;
	    }
	}
}
