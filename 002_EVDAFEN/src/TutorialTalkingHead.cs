/*
 * Drives a talking head with a speech bubble. Speak tweens in the head, then the bubble, then
 * types the upper-cased text; if already showing, it only closes and reopens the bubble with the
 * new text. FinishedSpeaking is raised when the GradualText reports all letters visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

public class TutorialTalkingHead : MonoBehaviour
{
	public TransformBistate Head;
	public TransformBistate SpeechBubble;
	public GradualText Text;
	
	public event Action FinishedSpeaking;
	
	private bool _isShowing;
	
	private void Awake()
	{
		Text.AllVisible += () => { if (FinishedSpeaking != null) FinishedSpeaking(); };
	}
	
	public void Speak(string pText)
	{
		// Cancels any show or reset still waiting, so only the latest text ever appears.
		StopAllCoroutines();
		if (_isShowing)
			StartCoroutine(ResetSpeechCoroutine(pText.ToUpper()));
		else
			StartCoroutine(FullShowCoroutine(pText.ToUpper()));
	}
	
	public void Hide()
	{
		// A show still under way would bring the text back on the hidden head.
		StopAllCoroutines();
		Text.Text = string.Empty;
		Head.TweenOut();
		SpeechBubble.TweenOut();
		
		_isShowing = false;
	}
	
	protected IEnumerator FullShowCoroutine(string pText)
	{
		Head.TweenIn();
		yield return new WaitForSeconds(Head.InState.FullTransitionTime);
		
		SpeechBubble.TweenIn();
		yield return new WaitForSeconds(SpeechBubble.InState.FullTransitionTime);
		
		Text.Text = pText;
		
		// This flag is set only after the full show completes, so a Speak during the intro
		// restarts the whole show instead of just swapping the bubble.
		_isShowing = true;
	}
	
	protected IEnumerator ResetSpeechCoroutine(string pText)
	{
		Text.Text = string.Empty;
		
		SpeechBubble.TweenOut();
		yield return new WaitForSeconds(SpeechBubble.OutState.FullTransitionTime);
		
		SpeechBubble.TweenIn();
		yield return new WaitForSeconds(SpeechBubble.InState.FullTransitionTime);
		
		Text.Text = pText;
	}
	
	protected IEnumerator HideCoroutine()
	{
		yield break;
	}
}
