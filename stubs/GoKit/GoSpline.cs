// Stand-in for GoKit's GoSpline: a Catmull-Rom path. As with the library, the first and last nodes
// are only control points: the path runs from the second node to the second-to-last one. With fewer
// than four nodes it is straight segments through all of them.
using System.Collections.Generic;
using UnityEngine;

public class GoSpline
{
	private readonly List<Vector3> _nodes;
	private readonly float[] _segmentEnds;

	public GoSpline(List<Vector3> nodes)
	{
		_nodes = new List<Vector3>(nodes);
		// Each segment gets a share of the path's time by its straight length, so the speed is
		// roughly even.
		int segmentCount = SegmentCount;
		_segmentEnds = new float[segmentCount];
		float total = 0f;
		for (int i = 0; i < segmentCount; i++)
		{
			total += Vector3.Distance(SegmentStart(i), SegmentStart(i + 1));
			_segmentEnds[i] = total;
		}
		for (int i = 0; i < segmentCount; i++)
		{
			_segmentEnds[i] = total > 0f ? _segmentEnds[i] / total : (i + 1f) / segmentCount;
		}
	}

	private bool IsCurve
	{
		get { return _nodes.Count >= 4; }
	}

	private int SegmentCount
	{
		get
		{
			if (IsCurve)
			{
				return _nodes.Count - 3;
			}
			return System.Math.Max(0, _nodes.Count - 1);
		}
	}

	private Vector3 SegmentStart(int pIndex)
	{
		return IsCurve ? _nodes[pIndex + 1] : _nodes[pIndex];
	}

	/// <summary>The point at fraction pT (0..1, clamped) of the way along the path.</summary>
	internal Vector3 GetPoint(float pT)
	{
		if (_nodes.Count == 0)
		{
			return Vector3.zero;
		}
		if (SegmentCount == 0)
		{
			return _nodes[0];
		}
		pT = Mathf.Clamp01(pT);
		int segment = 0;
		while (segment < _segmentEnds.Length - 1 && pT > _segmentEnds[segment])
		{
			segment++;
		}
		float segmentStart = segment == 0 ? 0f : _segmentEnds[segment - 1];
		float segmentLength = _segmentEnds[segment] - segmentStart;
		float s = segmentLength > 0f ? Mathf.Clamp01((pT - segmentStart) / segmentLength) : 1f;
		if (!IsCurve)
		{
			Vector3 from = _nodes[segment];
			return from + (_nodes[segment + 1] - from) * s;
		}
		Vector3 p0 = _nodes[segment];
		Vector3 p1 = _nodes[segment + 1];
		Vector3 p2 = _nodes[segment + 2];
		Vector3 p3 = _nodes[segment + 3];
		float s2 = s * s;
		float s3 = s2 * s;
		return 0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * s2 + (3f * p1 - p0 - 3f * p2 + p3) * s3);
	}
}
