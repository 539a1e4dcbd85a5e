/*
 * Runs the pre-game ready and go countdown on a text mesh, then calls GameContext.FinishCountdown.
 * Awake inserts an empty parent, so the label pops in by scaling itself while the parent shrinks
 * each frame. At game start the countdown shows at once or, if the game is paused, waits for
 * unpause. SuppressAutoStart leaves the start to a ShowCountdown call. Every delay is multiplied
 * by _speedMod, and game end cancels any pending step.
 */
using UnityEngine;
using EVDAFEN;

[RequireComponent(typeof(tk2dTextMesh))]
public class StartGameCountdown : MonoBehaviour
{
	public Color ReadyColor1;
	public Color ReadyColor2;
	public Color GoColor1;
	public Color GoColor2;

	public GameContext GameContext;
	public ParticleSystem Particles;
	public AudioClip ReadySoundEffect;
	public AudioClip GoSoundEffect;

	private tk2dTextMesh _text;
	private GameObject _myParent;
	private bool _shouldScaleDown;
	private bool _suppressAutoStart;
	private float _speedMod = 0.4f;

	public bool SuppressAutoStart
	{
		get
		{
			return _suppressAutoStart;
		}
		set
		{
			_suppressAutoStart = value;
		}
	}

	protected void Awake()
	{
		_text = GetComponent<tk2dTextMesh>();

		// The new parent takes the label's old place, so the label sits at the parent's origin and
		// the two scale effects multiply.
		_myParent = new GameObject();
		_myParent.transform.parent = transform.parent;
		_myParent.transform.localPosition = transform.localPosition;

		transform.parent = _myParent.transform;
		transform.localPosition = Vector3.zero;

		_shouldScaleDown = false;
		transform.localScale = Vector3.zero;

		GameContext.GameStarted += OnGameRestarted;
		GameContext.GameEnded += OnGameEnded;
	}

	protected void OnGameRestarted()
	{
		if(GameContext.IsPaused)
		{
			GameContext.PauseChanged += OnPauseChanged;
		}
		else if(!SuppressAutoStart)
		{
			ShowCountdown();
		}
	}

	protected void OnGameEnded()
	{
		CancelInvoke("ShowReady");
		CancelInvoke("ShowGo");
		CancelInvoke("StartGame");
		// Removing the handler here also covers a game that ended while paused, so a later unpause
		// starts no countdown.
		GameContext.PauseChanged -= OnPauseChanged;

		Remove();

		Particles.Stop();
		Particles.Clear();
	}

	protected void OnPauseChanged(bool pIsPaused)
	{
		if(!pIsPaused)
		{
			GameContext.PauseChanged -= OnPauseChanged;

			if(!SuppressAutoStart)
			{
				ShowCountdown();
			}
		}
	}

	public void ShowCountdown()
	{
		// With _speedMod 0.4, "ready" appears at 0.8 s and "go" 1.4 s later. The game starts 0.04
		// s after "go", and the label shrinks away 0.48 s after "go".
		Invoke("ShowReady", 2.0f * _speedMod);
	}

	private void ShowReady()
	{
		_shouldScaleDown = true;
		SetText("ig_ready", ReadyColor1, ReadyColor2);
		transform.localScale = Vector3.zero;
		_myParent.transform.localScale = Vector3.one;
		Go.to(transform, 0.7f * _speedMod, new TweenConfig { easeType = EaseType.BackOut }.scale(Vector3.one * 2));

		Invoke("ShowGo", 3.5f * _speedMod);

		Audio.Play(ReadySoundEffect);
	}

	private void ShowGo()
	{
		if(GameContext.CurrentGameParameters.HasEnabledBooster("Shortcut250"))
		{
			SetText("ig_launch", GoColor1, GoColor2);
		}
		else
		{
			SetText("ig_go", GoColor1, GoColor2);
		}
		transform.localScale = Vector3.zero;
		_myParent.transform.localScale = Vector3.one;
		Go.to(transform, 0.7f * _speedMod, new TweenConfig { easeType = EaseType.BackOut }.scale(Vector3.one * 3));
		Audio.Play(GoSoundEffect);

		Invoke("StartGame", 0.1f * _speedMod);
		Invoke("Remove", 1.2f * _speedMod);
	}

	private void StartGame()
	{
		Particles.Play();
		GameContext.FinishCountdown();
	}

	private void Remove()
	{
		Go.to(transform, 0.7f * _speedMod, new TweenConfig().scale(Vector3.zero));
		_shouldScaleDown = false;
	}

	private void SetText(string pLanguageID, Color pColor1, Color pColor2)
	{
		_text.text = LanguageManager.Instance.GetText(pLanguageID).ToUpper();
		_text.color = pColor1;
		_text.color2 = pColor2;
		_text.Commit();
	}

	void Update()
	{
		if(_shouldScaleDown)
		{
			// The parent shrinks by 0.5 per second at _speedMod 0.4, and is reset to scale one at
			// each "ready" and "go".
			_myParent.transform.localScale -= Vector3.one * Time.deltaTime * 0.2f / _speedMod;
		}
	}
}
