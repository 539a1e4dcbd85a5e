/*
 * Spins its object every frame by Speed degrees per second around its local axes.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	public Vector3 Speed;

	void Update()
	{
		transform.Rotate(Speed * Time.deltaTime, Space.Self);
	}
}
