using EVDAFEN;
using UnityEngine;

/// <summary>
/// A class that creates confetti into the world space at fixed points.
/// </summary>
public class ConfettiGenerator : MonoBehaviour
{
	/// <summary>
	/// The Camera into which the confetti is captured.
	/// </summary>
	public Camera GameCamera;

	/// <summary>
	/// Milestone detector that tells us when the player reaches a milestone.
	/// </summary>
	public MilestoneDetector MilestoneDetector;

	/// <summary>
	/// a prefab of a confetti particle emitter that's created when a level is beaten.
	/// <note>copied from scene</note>
	/// </summary>
	public Transform FullFloorParticle;

	/// <summary>
	/// <see cref="FullFloorParticle"/>
	/// </summary>
	private Transform _fullFloorParticle;

	/// <summary>
	/// A sound effect to play when the levels are beaten..
	/// </summary>
	public AudioClip SoundEffect;

	/* Instantiates the particle sysytem and subscribes to milestone events */
	protected void Awake()
	{
		// One shared instance is reused for every milestone; a new milestone restarts it at the
		// new spot.
		_fullFloorParticle =  (Transform)Instantiate(FullFloorParticle);
		MilestoneDetector.MilestoneReached += OnMilestoneReached;
	}

	/* Starts the particle on the bottom of the screen when the milestone is reached */
	protected void OnMilestoneReached(int pMilestone, float pHeight)
	{
		// Place into the middle of the bottom of the screen
		_fullFloorParticle.transform.position = Vector3.up * (GetYPosAtBottomOfTheScreen() + 4f);

		// Start all particle systems in the hierarchy
		foreach (ParticleSystem particleSystem in _fullFloorParticle.GetComponentsInChildren<ParticleSystem>()) {
			particleSystem.Play();
		}

		Audio.Play(SoundEffect);
	}

	/* Find the position in the world that corresponds to the bottom of the screen  */
	protected float GetYPosAtBottomOfTheScreen()
	{
		// Screen y 0 is the bottom edge in screen space.
		return GameCamera.ScreenToWorldPoint(new Vector3(0, 0, GameCamera.transform.position.z)).y;
	}
}
