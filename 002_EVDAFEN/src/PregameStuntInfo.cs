/*
 * At each game start, waits 0.2 s and then, if the panel is enabled and the stunt tutorial has
 * been shown, shows each active stunt's name, remaining count and icon for ShowForSeconds, with a
 * 0.12 s gap between stunts. The panel rests OffscreenDistance below the height recorded in Awake.
 * Game end stops the sequence and snaps the panel back, and pausing hides it.
 */
using UnityEngine;
using EVDAFEN;
using System.Collections;

public class PregameStuntInfo : MonoBehaviour
{
	protected const float OffscreenDistance = 3.0f;


	public bool IsEnabled;

	public GameContext GameContext;
	public StuntManager StuntManager;
	public tk2dTextMesh StuntText;
	public tk2dSprite Icon;
	public AudioClip SwooshSoundEffect;

	public float ShowForSeconds = 2.0f;

	protected float _inHeight;

	protected void Awake()
	{
		// The starting height is the shown position and every other position is measured from it,
		// so it must be read before SnapOffscreen moves the panel.
		_inHeight = transform.localPosition.y;
		SnapOffscreen();

		GameContext.GameStarted += OnGameStarted;
		GameContext.GameEnded += OnGameEnded;
		GameContext.PauseChanged += OnPauseChanged;
	}

	protected void SnapOffscreen()
	{
		transform.localPosition = new Vector3(transform.localPosition.x, _inHeight-OffscreenDistance, transform.localPosition.z);
	}


	protected void OnGameStarted()
	{
		// The coroutine is started by name so that OnGameEnded can stop it with StopCoroutine
		// using the same string.
		StartCoroutine("StartSequence");
	}

	protected void OnGameEnded()
	{
		StopCoroutine("StartSequence");
		transform.localPosition = new Vector3(transform.localPosition.x, _inHeight-OffscreenDistance, transform.localPosition.z);
	}

	protected void OnPauseChanged(bool pIsPaused)
	{
		GameObjectUtility.SetVisibleRecursively(transform, !pIsPaused);
	}

	protected IEnumerator StartSequence()
	{
		yield return new WaitForSeconds(0.2f);

		if(StuntManager.HasShownTutorial && IsEnabled)
		{
			foreach(Stunt stunt in StuntManager.ActiveStunts)
			{
				ShowingStunt = stunt;
				TweenIn();
				yield return new WaitForSeconds(ShowForSeconds);
				TweenOut();
				yield return new WaitForSeconds(0.12f);
			}
		}
	}

	protected Stunt ShowingStunt
	{
		set
		{
			if(value != null)
			{
				StuntText.text = LanguageManager.Instance.GetText(value.NameStringId);

				if(value.Remaining > 0)
				{
					StuntText.text += LanguageManager.Instance.GetText("st_g_lefttogo", value.Remaining);
				}


				StuntText.WordWrap(10);
				StuntText.Commit();

				Icon.spriteId = Icon.collection.GetSpriteIdByName(value.IconId);
			}
		}
	}

	protected void TweenIn()
	{
		SnapOffscreen();
		Audio.Play(SwooshSoundEffect);
	}

	protected void TweenOut()
	{
	}
}
