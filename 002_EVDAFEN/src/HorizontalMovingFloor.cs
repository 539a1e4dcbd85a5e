/*
 * Slides the floor side to side across the tower's full width along a sine curve. The phase is
 * chosen so the first frame matches the floor's current left edge. Movement stops once the floor
 * disintegrates and waits while the game is paused.
 */
using UnityEngine;

public class HorizontalMovingFloor : SpecialFloorBehavior
{
	protected float _movementCenterPoint;
	protected float _movementCycleAmplitude;
	protected float _movementCycleTime;
	protected float _movementCyclePeriod = 3f;
	
	protected void Start()
	{ 
		float width = (_myFloor.GameContext.TowerLayout.FullWidthInSegments * _myFloor.GameContext.TowerLayout.SegmentBaseWidth);
		float leftBound = -width / 2.0f;
		_movementCycleAmplitude = (width - _myFloor.Width) / 2.0f;
		_movementCenterPoint = leftBound + _movementCycleAmplitude;

		if (_movementCycleAmplitude > 0) {
			// Example: a tower 20 wide and a floor 6 wide give amplitude 7 and centre -3, so a
			// floor at Left -3 starts at phase 0.
			_movementCycleTime = _movementCyclePeriod * Mathf.Asin(Mathf.Clamp((_myFloor.Left - _movementCenterPoint) / _movementCycleAmplitude, -1f, 1f)) / Mathf.PI;
		}
	}

	protected void Update()
	{
		if (_myFloor.GameContext.IsPaused) {
			return;
		}

		if (!_myFloor.IsDisintegrated) {
			_movementCycleTime += Time.deltaTime;
			_myFloor.MoveTo(new Vector2(_movementCenterPoint + Mathf.Sin(_movementCycleTime / _movementCyclePeriod * Mathf.PI) * _movementCycleAmplitude, _myFloor.Height));
		}
	}
}
