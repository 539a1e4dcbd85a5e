using UnityEngine;

/// <summary>
/// The reward token on the cash-in screen: a closed block of ice that breaks open. <see cref="Open"/>
/// reveals the opened token after <see cref="RevealTime"/> times <see cref="SpeedMod"/> seconds;
/// <see cref="Reset"/> closes it again.
/// </summary>
public class IceCube : MonoBehaviour
{
	/// <summary>
	/// Shown while the token is closed.
	/// </summary>
	public GameObject ClosedCube;

	/// <summary>
	/// Shown once the token has broken open.
	/// </summary>
	public GameObject OpenedCube;

	/// <summary>
	/// Seconds from Open until the token shows open, at a SpeedMod of 1.
	/// </summary>
	public float RevealTime = 0.69f;

	/// <summary>
	/// Played on Open when the caller asks for the default sound.
	/// </summary>
	public AudioClip OpenSound;

	private float _speedMod = 1.0f;

	/// <summary>
	/// Scales the time the opening takes; lower is faster.
	/// </summary>
	public float SpeedMod
	{
		get { return _speedMod; }
		set { _speedMod = value; }
	}

	public void Reset()
	{
		CancelInvoke("Reveal");
		ClosedCube.SetActive(true);
		OpenedCube.SetActive(false);
	}

	public void Open(bool pPlayDefaultSound)
	{
		if (pPlayDefaultSound && OpenSound != null)
		{
			EVDAFEN.Audio.Play(OpenSound);
		}
		CancelInvoke("Reveal");
		Invoke("Reveal", RevealTime * _speedMod);
	}

	private void Reveal()
	{
		ClosedCube.SetActive(false);
		OpenedCube.SetActive(true);
	}
}
