using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Preloads a given number of particle emitters and keeps track of which are
/// available and which are in use. Prevents particle emitter instantiations.
/// </summary>
public sealed class ParticleBurstManager : MonoBehaviour
{
	// Particle systems in different states
	private class FamilyData
	{
		public LinkedList<ParticleSystem> Available     = new LinkedList<ParticleSystem>();
		public LinkedList<ParticleSystem> InUse         = new LinkedList<ParticleSystem>();
		public LinkedList<ParticleSystem> Pending       = new LinkedList<ParticleSystem>();
		public LinkedList<ParticleSystem> PendingStageTwo = new LinkedList<ParticleSystem>();
	}

	/// <summary>
	/// Seconds since the last sweep; finished systems return to Available at most every 0.3 s, not
	/// every frame.
	/// </summary>
	private float _recycleTimer = 0.0f;

	// Registry of all particle system families currently managed for bursting
	private Dictionary<ParticleSystem, FamilyData> _particleFamilies    = new Dictionary<ParticleSystem, FamilyData>();
	private static ParticleBurstManager _instance;

	/// <summary>
	/// Lazily instantiates and handles the life cycle of the burst manager.
	/// </summary>
	public static ParticleBurstManager Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject("Particle Burst Manager").AddComponent<ParticleBurstManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}

			return _instance;
		}
	}

	/* Updates the timer that determines the intervals that particle systems get recycled */
	void LateUpdate()
	{
		_recycleTimer += Time.deltaTime;

		// A system that finished up to 0.3 s ago stays in InUse until this sweep, so a burst in
		// that window may instantiate a new one.
		if (_recycleTimer > 0.3f) {
			_recycleTimer = 0.0f;
			foreach (KeyValuePair<ParticleSystem, FamilyData> kvp in _particleFamilies) {
				MakeActiveSystemsAvailable(kvp.Key);
			}
		}

		// Iterate through the family types...
		foreach (KeyValuePair<ParticleSystem, FamilyData> kvp in _particleFamilies) {
			FamilyData data = kvp.Value;

			// Force bursts that were triggered to actually fire in order to activate systems
			while (data.PendingStageTwo.First != null) {
				ParticleSystem system = data.PendingStageTwo.First.Value;
				system.gameObject.SetActive(true);
				data.InUse.AddFirst(system);
				data.PendingStageTwo.RemoveFirst();
			}
 
			// Move all previously pending systems to the second stage
			while (data.Pending.First != null) {
				data.PendingStageTwo.AddFirst(data.Pending.First.Value);
				data.Pending.RemoveFirst();
			}
		}
	}

	/* Allocates instances of a given particle emitters prefab */
	public void Preload(ParticleSystem pPrefab, int pCount)
	{
		if (pPrefab == null) {
			throw new ArgumentNullException("pPrefab");
		}

		FamilyData data = GetFamilyData(pPrefab);
		// Only tops up to pCount; systems waiting in PendingStageTwo are not counted, and a
		// negative difference destroys nothing.
		int amountDifferent = pCount - data.Available.Count - data.InUse.Count - data.Pending.Count;

		for (int i = 0; i < amountDifferent; i++) {
			ParticleSystem sys = Instantiate(pPrefab) as ParticleSystem;
			// Parenting to the persistent manager keeps pooled systems alive across scene loads.
			sys.transform.parent = transform;			// So we don't collect dontdestroyonload-objects at runtime
			data.Available.AddFirst(sys);
		}
	}

	/* Plays a burst of a given particle system and sets it to played */
	public void Burst(ParticleSystem pPrefab, Vector3 pPosition)
	{
		if (pPrefab == null) {
			throw new ArgumentNullException("pPrefab");
		}

		ParticleSystem sys = GetParticleSystemInstance(pPrefab);
		sys.transform.position = pPosition;

		// Explicitly handle the different system states to overcome
		// Unity bugs.
		sys.time = 0.0f;
		sys.Clear();
		sys.Play(true);
		sys.gameObject.SetActive(false);
	}

	/* Accesses the familiy data of a given particle prefab. If the prefab is not known, creates
	   new family data */
	private FamilyData GetFamilyData(ParticleSystem pPrefab)
	{
		FamilyData data;
		// The prefab reference itself is the key, so each distinct prefab gets its own pool.
		if (!_particleFamilies.TryGetValue(pPrefab, out data)) {
			data = new FamilyData();
			_particleFamilies.Add(pPrefab, data);
		}

		return data;
	}

	/* If there is unused instances in the system store, return those. If there is no such instance,
	   instantiate a new one. */
	private ParticleSystem GetParticleSystemInstance(ParticleSystem pPrefab)
	{
		FamilyData data = GetFamilyData(pPrefab);
		ParticleSystem result;

		if (data.Available.Count > 0) {
			result = data.Available.First.Value;
			data.Available.RemoveFirst();
		}
		else {
			// Pool exhausted; the new instance joins the pool permanently and is never destroyed.
			Debug.LogWarning("Had to make a new particle");
			result = Instantiate(pPrefab) as ParticleSystem;
			result.transform.parent = transform;		// So we don't collect dontdestroyonload-objects at runtime
		}


		// GameObject is activated so Burst can call Play on it.
		data.Pending.AddFirst(result);
		result.gameObject.SetActive(true);

		return result;
	}

	/* Iterates through all currently active systems and makes those that aren't active any more available */
	private void MakeActiveSystemsAvailable(ParticleSystem pPrefab)
	{
		FamilyData data = GetFamilyData(pPrefab);
		LinkedListNode<ParticleSystem> current = data.InUse.First;

		// Move all finished systems in the InUse list to the Available list
		while (current != null) {
			// Only IsAlive decides reuse, so a looping system never returns to the pool.
			if (!current.Value.IsAlive()) {
				current.Value.gameObject.SetActive(false);

				// Transition to Ready
				data.Available.AddFirst(current.Value);

				// Remove the previous value and get the next
				LinkedListNode<ParticleSystem> prev = current;
				// Advance before Remove, since removing the node detaches it and its Next becomes
				// null.
				current = current.Next;
				data.InUse.Remove(prev);
			}
			else {
				current = current.Next;
			}
		}
	}
}
