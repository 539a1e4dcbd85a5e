using UnityEngine;
using EVDAFEN;

/// <summary>
/// Turns tilt or touch input into the player's horizontal steering. The device is read every frame,
/// frozen or not, so touch input keeps track of its fingers; the tutorial can play a curve instead.
/// </summary>
public class PlayerController : MonoBehaviour
{
	private EVDAFEN.TiltInput _input = new EVDAFEN.TiltInput();
	private bool _useTouchInput;
	private AnimationCurve _simulatedInput;
	private float _simulationLength;
	private float _simulationTime;

	private float _simulatedAxis;

	/// <summary>
	/// Steering in [-1, 1]: the simulated input while there is one, else 0 while frozen, else the
	/// device's as it is now (so also while the controller is disabled, as wall walking reads it).
	/// </summary>
	public float HorizontalAxis
	{
		get { return _simulatedInput != null ? _simulatedAxis : IsControlFrozen ? 0f : _input.HorizontalAxis; }
	}

	/// <summary>
	/// What the phone hint shows: the simulated input, or the device's tilt or touch alone.
	/// </summary>
	public float TiltInput { get; private set; }

	public bool IsControlFrozen { get; set; }

	public GameContext GameContext
	{
		get { return GetComponent<Player>().GameContext; }
	}

	/// <summary>
	/// Steers by holding the left or right half of the screen instead of tilting.
	/// </summary>
	public bool UseTouchInput
	{
		get { return _useTouchInput; }
		set
		{
			if (_useTouchInput != value)
			{
				_useTouchInput = value;
				_input = value ? new TouchInput() : new EVDAFEN.TiltInput();
			}
		}
	}

	/// <summary>
	/// Steers by the curve, evaluated at the seconds since this call and repeating every pTime
	/// seconds, until StopSimulatingInput.
	/// </summary>
	public void SimulateInput(AnimationCurve pInput, float pTime)
	{
		_simulatedInput = pInput;
		_simulationLength = pTime;
		_simulationTime = 0f;
	}

	public void StopSimulatingInput()
	{
		_simulatedInput = null;
	}

	protected void Start()
	{
		UseTouchInput = PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl;
	}

	protected void Update()
	{
		float deviceAxis = _input.HorizontalAxis;
		if (GameContext.IsPaused)
		{
			return;
		}

		if (_simulatedInput != null)
		{
			_simulationTime += Time.deltaTime;
			if (_simulationLength > 0f)
			{
				_simulationTime %= _simulationLength;
			}
			_simulatedAxis = Mathf.Clamp(_simulatedInput.Evaluate(_simulationTime), -1f, 1f);
			TiltInput = _simulatedAxis;
			return;
		}

		TouchInput touchInput = _input as TouchInput;
		TiltInput = touchInput != null ? touchInput.LatestTouchValue : deviceAxis;
	}
}
