using System.Collections;
using EVDAFEN;
using UnityEngine;

/// <summary>
/// Handles playing sounds and animations when the RisingDeathLine is about to
/// rise or speed up.
/// </summary>
public class DeathLineHurryUpEffects : MonoBehaviour
{
	/// <summary>
	/// A way to find the player.
	/// </summary>
	public GameContext GameContext;

	/// <summary>
	/// We need to know about the death line.
	/// </summary>
	public RisingDeathLine DeathLine;

	/// <summary>
	/// Warning sign displayed on the top of the bottom line.
	/// </summary>
	public WarningSign WarningSign;
	
	/// <summary>
	/// Tracking camera, so we can shake the screen when the speed increases.
	/// </summary>
	public TrackingCamera GameCamera;

	/// <summary>
	/// An instantiable prefab dust particle effect emitter that's triggered
	/// when the death line is about to speed up or start rising.
	/// </summary>
	public ParticleSystem DustParticles;

	/// <summary>
	/// An instantiable prefab particle effect emitter for stone rain that's triggered
	/// when the death line is about to speed up or start rising.
	/// </summary>
	public ParticleSystem StoneParticles;

	/// <summary>
	/// Sound to play as anticipation every now and then.
	/// </summary>
	public AudioClip AnticipationSound;

	/// <summary>
	/// Rumble sound to play as the DL starts rising (only played once).
	/// </summary>
	public AudioClip RumbleSound;

	/// <summary>
	/// Sound to play when the DL swoops upwards.
	/// </summary>
	public AudioClip SwoopSound;

	/// <summary>
	/// How high above the player the particles are spawned over the player's head..
	/// </summary>
	public float ParticleSpawnOffset = 0f;

	/// <summary>
	/// Whether the preshake thing already is active.
	/// </summary>
	protected bool _preShakeActive = false;

	/// <summary>
	/// The dust particle system instance in the world space.
	/// </summary>
	protected ParticleSystem _dustParticlesInstance;

	/// <summary>
	/// The stone particle system instance in the world space.
	/// </summary>
	protected ParticleSystem _stoneParticlesInstance;

	/// <summary>
	/// Amount of shakes that have been played before this.
	/// </summary>
	protected int _shakesCount = 0;

	/* Subscribes to events of the death line */
	protected void Start()
	{
		DeathLine.SpeedIncreaseImminent += OnSpeedIncreaseImminent;
		DeathLine.StartedRising += OnStartedRising;
		DeathLine.SpeedIncreased += OnSpeedIncreased;
		
		// Instances are made once and reused for every warning; both prefabs must be assigned.
		_dustParticlesInstance = (ParticleSystem)Instantiate(DustParticles);
		_stoneParticlesInstance = (ParticleSystem)Instantiate(StoneParticles);
		
		// Parented to this object, so UpdateParticleLocation's localPosition is relative to it.
		_dustParticlesInstance.transform.parent = transform;
		_stoneParticlesInstance.transform.parent = transform;

		// The first warning uses a fixed text; later ones are chosen in OnSpeedIncreaseImminent.
		WarningSign.Prepare("ig_hurry_first");
	}

	/* Starts the initial rising animation and sound  */
	protected void OnStartedRising()
	{
		UpdateParticleLocation();
		GameCamera.Shake(1.4f, 0.3f);
		Audio.Play(RumbleSound);
		Audio.Play(SwoopSound);

		WarningSign.Show();

		StartCoroutine(SpawnDust(_dustParticlesInstance, 1));
		StartCoroutine(SpawnDust(_stoneParticlesInstance, 1));

		// Resets the shake count so stone bursts after the first rise begin at the lowest amount.
		_shakesCount = 0;
	}

	/* Starts the speed increase shake animation and sound */
	protected void OnSpeedIncreased()
	{
		UpdateParticleLocation();
		GameCamera.Shake(1.4f, 0.3f);
		Audio.Play(RumbleSound);
		Audio.Play(SwoopSound);

		WarningSign.Show();

		// Re-arms the anticipation warning for the next speed increase.
		_preShakeActive = false;
		++_shakesCount;

		StartCoroutine(SpawnDust(_dustParticlesInstance, 1));
		// Stone bursts grow with shakes: counts 1–2 give 2, 3–4 give 3, 5 and above give 4.
		StartCoroutine(SpawnDust(_stoneParticlesInstance, 2 + Mathf.Min(2, Mathf.FloorToInt((_shakesCount - 1) / 2.0f))));
	}

	/* Updates effect locations */
	private void UpdateParticleLocation()
	{
		// Dust at depth 3 and stones at 6 separate the two layers in depth.
		_dustParticlesInstance.transform.localPosition = new Vector3(
			0,
			GameContext.Player.Movement.Position.y + ParticleSpawnOffset,
			3);

		_stoneParticlesInstance.transform.localPosition = new Vector3(
			0,
			GameContext.Player.Movement.Position.y + ParticleSpawnOffset,
			6);
	}

	/* Starts a pre animational shake "to get the player' attention" and a sound */
	protected void OnSpeedIncreaseImminent(float pTimeToIncrease)
	{
		// Called repeatedly while counting down; the flag makes the warning fire only once per
		// increase, within 1.5 s of it.
		if (!_preShakeActive && pTimeToIncrease <= 1.5f) {
			Audio.Play(AnticipationSound);
			GameCamera.Shake(120f, 0.05f);
			_preShakeActive = true;
			// Range with ints excludes the top, so the suffix is 0 to 5.
			WarningSign.Prepare("ig_hurry_generic" + Random.Range(0, 6));
		}
	}

	/* Spawns a given amount of bursts into a particle system and then disables it */
	protected IEnumerator SpawnDust(ParticleSystem pSystem, int pAmount)
	{
		// Emission is switched back on here since the previous run left it off.
		pSystem.enableEmission = true;

		for (int i = 0; i < pAmount; i++)
		{
			// Stop then Play restarts the burst each time; bursts are 0.1 s apart.
			pSystem.Stop(true);
			pSystem.Play(true);
			yield return new WaitForSeconds(0.1f);
		}

		pSystem.enableEmission = false;

		// Only direct children are turned off; deeper descendants keep emitting.
		foreach (Transform sub in pSystem.transform)
		{
			ParticleSystem sys = sub.gameObject.GetComponent<ParticleSystem>();
			if (sys != null) {
				sys.enableEmission = false;
			}
		}
	}
}
