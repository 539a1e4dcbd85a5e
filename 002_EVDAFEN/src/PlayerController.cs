using UnityEngine;

/// <summary>
/// Turns tilt or touch input into the player's horizontal steering. Declared here with the members
/// its callers use; its behaviour comes with [round].
/// </summary>
public class PlayerController : MonoBehaviour
{
	public float HorizontalAxis { get; private set; }
	public bool UseTouchInput { get; set; }
	public float TiltInput { get; private set; }
	public bool IsControlFrozen { get; set; }

	public void SimulateInput(AnimationCurve pInput, float pTime)
	{
	}

	public void StopSimulatingInput()
	{
	}
}
