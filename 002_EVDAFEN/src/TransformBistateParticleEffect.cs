/*
 * Plays a particle system, the assigned one or a stopped copy of the prefab parented at this
 * object, each time the sibling TransformBistate enters its InState.
 */
using UnityEngine;
using EVDAFEN;

[RequireComponent(typeof(TransformBistate))]
public class TransformBistateParticleEffect : MonoBehaviour
{
	public ParticleSystem ParticleSystemPrefab;
	public ParticleSystem ParticleSystem;

	private TransformBistate _tfb;
	private ParticleSystem _psystem;

	void Start()
	{
		_tfb = GetComponent<TransformBistate>();

		if (ParticleSystem != null)
		{
			_psystem = ParticleSystem;
		}
		else
		{
			_psystem = (ParticleSystem)Instantiate(ParticleSystemPrefab, transform.position, Quaternion.identity);
			_psystem.playOnAwake = false;
			// Play on awake has already started the copy during Instantiate.
			_psystem.Stop();
			_psystem.transform.parent = transform;
			_psystem.transform.localPosition = Vector3.zero;
		}

		_tfb.InState.Entering += OnEntered;
	}

	private void OnEntered()
	{
		// Waits InState.TransitionDelay, TweenIn's default delay, even when TweenInWithDelay was
		// given another delay.
		uFuga.Instance.Delay(_tfb.InState.TransitionDelay,
			()=>{
				Debug.Log("OI! I'M HERE RIGHT NOW: " + _psystem.transform.position);
				_psystem.Play();
			});
	}
}
