/*
 * Base for floor add-ons; caches the Floor component on the same object.
 */
using UnityEngine;

public class SpecialFloorBehavior : MonoBehaviour
{
	protected Floor _myFloor;

	protected void Awake() { _myFloor = GetComponent<Floor>(); }
}
