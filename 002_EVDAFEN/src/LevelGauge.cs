/*
 * Row of LevelGaugeSegment instances, where MaxValue sets how many segments exist and Value sets
 * how many are lit. Value is clamped to the segment count. Each change re-applies the state of
 * every segment.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelGauge : MonoBehaviour {
	public LevelGaugeSegment SegmentPrefab;
	public float SegmentSpacing;
	
	protected int _value;
	protected List<LevelGaugeSegment> _segments = new List<LevelGaugeSegment>();

	public int MaxValue {
		get { return _segments.Count; }
		set {
			if (value < 0) throw new System.ArgumentOutOfRangeException("value");
			// Lowering the maximum clamps the current value first; a negative maximum throws
			// before anything changes.
			_value = Mathf.Min(_value, value);
			SetSegmentCount(value);
			UpdateActiveStates();
		}
	}
	
	public int Value {
		get { return _value; }
		set {
			_value = Mathf.Min(value, _segments.Count);
			UpdateActiveStates();
		}
	}
	
	protected void UpdateActiveStates() {
		for (int i = 0; i < _segments.Count; i++)
		{
			// A value of 0 marks every segment Disabled rather than Inactive; value 2 of 4 gives
			// Active, Active, Inactive, Inactive.
			if (_value == 0) {
				_segments[i].CurrentState = LevelGaugeSegment.State.Disabled;
			} else if (_value > i) {
				_segments[i].CurrentState = LevelGaugeSegment.State.Active;
			} else {
				_segments[i].CurrentState = LevelGaugeSegment.State.Inactive;
			}
		}
	}
	
	protected void SetSegmentCount(int pCount) {
		if (_segments.Count == pCount) {
			return;
		}
		if (_segments.Count < pCount) {
			for (int i = _segments.Count; i < pCount; i++) {
				LevelGaugeSegment lSegment = Instantiate(SegmentPrefab) as LevelGaugeSegment;
				lSegment.transform.parent = transform;
				// Segment i sits SegmentSpacing × i along x and -0.1 × i in z, and uses the
				// gauge's layer.
				lSegment.transform.localPosition = new Vector3(SegmentSpacing*i, 0, -0.1f*i);
				lSegment.gameObject.layer = gameObject.layer;
				_segments.Add(lSegment);
			}
		} else {
			// Surplus segments are destroyed from the end of the row.
			while (_segments.Count > pCount) {
				Destroy(_segments[_segments.Count - 1].gameObject);
				_segments.RemoveAt(_segments.Count - 1);
			}
		}
	}
}
