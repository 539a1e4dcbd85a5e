using UnityEngine;
using System.Collections;

/// <summary>
/// Boot scene that shows the loading screen and then additively loads the Game level once.
/// </summary>
public class StartScreen : MonoBehaviour {

	private bool _hasStarted;

	protected void Start()
	{
		// The saved profile is loaded first, so the language it holds is applied before the
		// loading screen fills its tip.
		EVDAFEN.PlayerProfile profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;

		// Only start preloading when the loading screen is up. Otherwise, it'll stutter since the GUI will not refresh during loading.
		EVDAFEN.LoadingScreen.Instance.BecameVisible += OnLoadingScreenVisible;
		EVDAFEN.LoadingScreen.Instance.Show();
	}

	protected void OnLoadingScreenVisible()
	{
		// Unsubscribes and guards with _hasStarted so further visibility events cannot start a
		// second load.
		EVDAFEN.LoadingScreen.Instance.BecameVisible -= OnLoadingScreenVisible;
		if (!_hasStarted)
		{
			_hasStarted = true;
			StartCoroutine("LoadGame");
		}
	}

	protected IEnumerator LoadGame()
	{
		// Time to start process and time of complete process
		float startTime = Time.realtimeSinceStartup;
		Debug.Log("Starting game load @" + Time.realtimeSinceStartup.ToString("#.00"));

		// Start to load level asynchonously
		AsyncOperation async = Application.LoadLevelAdditiveAsync("Game");

		// Waits until done
		yield return async;

		Debug.Log("Time taken to load Game Level: " + (Time.realtimeSinceStartup - startTime)
			+ " @" + Time.realtimeSinceStartup.ToString("#.00")
		);

		// The start screen removes itself once the additive load completes.
		Destroy(this.gameObject);
	}
}
