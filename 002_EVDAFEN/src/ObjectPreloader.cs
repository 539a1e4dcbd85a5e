/*
 * Builds a temporary container holding a camera and an instance of each listed prefab, asks
 * ParticleBurstManager to preload each usable particle spec, then destroys the container. Awake
 * schedules both steps with Invoke, so Preload runs before Unload and both share the container
 * field.
 */
using UnityEngine;

public class ObjectPreloader : MonoBehaviour
{

	public GameObject[] GameObjects;
	public Texture2D[] Textures;
	public Material[] Materials;
	public ParticlePreloadSpecification[] ParticleSystems;

	[System.Serializable]
	public class ParticlePreloadSpecification
	{
		public ParticleSystem ParticleSystem;
		public int Count;
	}

	private GameObject _preloadContainer;

	private void Awake()
	{
		Invoke("Preload",0f);
		// One second of scaled time later, destroying the container also removes every prefab
		// instance parented to it.
		Invoke("Unload",1);
	}

	private void Preload()
	{
		// Create a preload container
		_preloadContainer=new GameObject("Preload");
		_preloadContainer.AddComponent("Camera");
		_preloadContainer.camera.depth=-100;		// Don't draw
		
		// Add all the game objects, preload them
		foreach(var prefab in GameObjects)
		{
			var instance=(GameObject)Instantiate(prefab,Vector3.forward*10,Quaternion.identity);
			instance.transform.parent=_preloadContainer.transform;

			foreach(Transform child in instance.transform)
				child.localPosition=Vector3.zero;
		}

		// Move the preloader far away
		_preloadContainer.transform.position=Vector3.right*-500;

		// Preload particle system stuff
		foreach(var spec in ParticleSystems)
		{
			// Specs with no particle system or a count of zero or less are skipped.
			if (spec.ParticleSystem!=null && spec.Count>0)
			{
				ParticleBurstManager.Instance.Preload(spec.ParticleSystem,spec.Count);
			}
		}
	}

	private void Unload()
	{
		Destroy (_preloadContainer);
	}
}
