/*
 * Queues stunts as they complete and shows them one at a time. For each stunt the text and icon
 * are set, the bistate tweens in, stays for two seconds and tweens out, then the next queued stunt
 * follows. Game start and game end clear the queue, and once the game has ended the pending steps
 * do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using EVDAFEN;

[RequireComponent(typeof(TransformBistate))]
public class StuntNotification : MonoBehaviour
{
	private const float ShowForSeconds = 2.0f;

	public GameContext GameContext;
	public tk2dTextMesh StuntText;
	public tk2dSprite Icon;
	public AudioClip NotificationSound;

	private TransformBistate _tween;
	private List<Stunt> _queue;
	private bool _isShowingNotification;
	private bool _gameIsRunning;

	void Start()
	{
		_queue = new List<Stunt>();
		
		_tween = GetComponent<TransformBistate>();
		_tween.SnapOut();

		GameContext.StuntManager.StuntCompleted += OnStuntCompleted;
		GameContext.GameEnded += OnGameEnded;
		GameContext.GameStarted += OnGameRestarted;
		GameContext.PauseChanged += OnPaused;
	}

	private void OnPaused(bool pPaused)
	{
		_tween.TweenOut();
	}

	private void OnGameRestarted()
	{
		_gameIsRunning = true;
		_isShowingNotification = false;
		_queue = new List<Stunt>();

		_tween.SnapOut();
	}

	private void OnGameEnded()
	{
		_gameIsRunning = false;
		_queue = new List<Stunt>();

		_tween.TweenOut();
	}

	void OnStuntCompleted(Stunt pStunt)
	{
		_queue.Add(pStunt);

		// While a notification is showing, the new stunt waits in the queue, and the TweenOut then
		// DoQueue chain picks it up.
		if(_isShowingNotification)
			return;

		DoQueue();
	}

	void DoQueue()
	{
		if(!_gameIsRunning) return;

		if(_queue.Count == 0)
		{
			_isShowingNotification = false;
			return;
		}

		// Get next notification
		Stunt stunt = _queue[0];
		_queue.RemoveAt(0);

		// Ignore despite queueing while tutorial is running...
		if(!GameContext.StuntManager.HasShownTutorial) return;

		_isShowingNotification = true;

		string stuntText = string.Empty;

		if(!string.IsNullOrEmpty(stunt.NameStringId))
		{
			stuntText = LanguageManager.Instance.GetText(stunt.NameStringId);
		}

		if(string.IsNullOrEmpty(stuntText))
		{
			stuntText = stunt.Id;
		}

		StuntText.text = StringUtility.WordWrap(stuntText.ToUpper(), 20);
		StuntText.Commit();

		Icon.spriteId = Icon.collection.GetSpriteIdByName(stunt.IconId);

		Audio.Play(NotificationSound);
		
		// TweenIn returns its duration, so the panel stays fully shown for ShowForSeconds before
		// it tweens out.
		Invoke("TweenOut", _tween.TweenIn() + ShowForSeconds);
	}

	void TweenOut()
	{
		if(!_gameIsRunning) return;
		Invoke("DoQueue", _tween.TweenOut());
	}
}
