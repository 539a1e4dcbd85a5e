using UnityEngine;

/*! \brief Singleton class that enables control over the Unity property Screen.sleepTimeout. */
public class SleepModeController : MonoBehaviour
{
#region Singleton

	public static SleepModeController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject().AddComponent<SleepModeController>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
	private static SleepModeController _instance;

#endregion

	/// <summary>
	/// Seconds to wait after sleeping is allowed again before handing the timeout back to the
	/// system setting.
	/// </summary>
	private const float AllowSleepingWaitDuration = 20f;

	private bool _sleepModeAllowed = true;

	/*! \brief Check or set whether sleep mode (screen power saving) is allowed. */
	public bool IsSleepingAllowed
	{
		get
		{
			return _sleepModeAllowed;
		}
		set
		{
			// Only transitions act: forbidding sleep is immediate and cancels a pending allow,
			// while allowing it is delayed.
			if (_sleepModeAllowed && !value)
			{
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				this.CancelInvokeRealtime("AllowSleeping");
			}
			else if (!_sleepModeAllowed && value)
			{
				this.InvokeRealtime("AllowSleeping", AllowSleepingWaitDuration);
			}
			_sleepModeAllowed = value;
		}
	}

	private void AllowSleeping()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
}
