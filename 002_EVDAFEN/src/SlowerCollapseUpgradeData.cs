/*
 * Serializable per-level data holding a number of seconds, which is 27 unless set.
 */
using System;
using UnityEngine;

[Serializable]
public class SlowerCollapseUpgradeData
{
	public float Seconds = 27f;
}
