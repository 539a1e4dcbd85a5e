using UnityEngine;

/// <summary>
/// Idle squash-and-stretch of a pickup while it waits to be taken; pickups switch it off and on
/// through <c>enabled</c>. Declared here; no member of its own is called.
/// </summary>
public class IdleSquashing : MonoBehaviour
{
}
