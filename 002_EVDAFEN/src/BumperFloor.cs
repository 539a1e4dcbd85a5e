/*
 * Launches a landing player at maximum jump height and plays each segment's "bump" animation
 * wherever that clip exists; the handler is removed when this component is destroyed.
 */
using UnityEngine;

public class BumperFloor : SpecialFloorBehavior
{	
	protected void Start()
	{
		_myFloor.PlayerLandedOn += OnPlayerLandedOn;
	}
	
	protected void OnDestroy()
	{
		if (_myFloor) {
			_myFloor.PlayerLandedOn -= OnPlayerLandedOn;
		}
	}
	
	protected void OnPlayerLandedOn(Player pPlayer)
	{
		pPlayer.Movement.JumpMaxHeight();
		
		foreach (Floor.SegmentMetadatum segment in _myFloor.SegmentMetadata) {
			if (segment.Segment.animation != null && segment.Segment.animation ["bump"] != null) {
				segment.Segment.animation.Play ("bump");
			}
		}
	}
}
