/*
 * Types out text letter by letter on a tk2dTextMesh. Setting Text word-wraps it to MaximumWidth
 * and clears the display. Update then reveals one more character per LetterTimeInterval, and
 * raises AllVisible once the last character appears.
 */
using System;
using EVDAFEN;
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class GradualText : MonoBehaviour
{
	public float MaximumWidth;
	public float LetterTimeInterval;
	
	protected tk2dTextMesh _textMesh;
	protected string _fullText;
	protected int _textCursor;
	protected float _timer;
	
	public event Action AllVisible;
	
	public string Text
	{
		get { return _fullText; }
		set { SetText(value); }
	}
	
	protected void Awake()
	{
		_textMesh = GetComponent<tk2dTextMesh>();
	}
	
	protected void Update()
	{
		if (!string.IsNullOrEmpty(_fullText) && _textCursor < _fullText.Length)
		{
			_timer += Time.deltaTime;
			bool lettersAdded = false;
			
			// A long frame can reveal several letters at once, and leftover time carries over to
			// the next frame. A LetterTimeInterval of zero or less reveals everything in one
			// frame.
			while (_timer >= LetterTimeInterval && _textCursor < _fullText.Length)
			{
				_timer -= LetterTimeInterval;
				lettersAdded = true;
				++_textCursor;
			}
			
			if (lettersAdded)
			{
				UpdateText();
				
				// Empty text never raises AllVisible, because Update skips it.
				if (_textCursor >= _fullText.Length && AllVisible != null)
					AllVisible();
			}
		}
	}
	
	protected void SetText(string pValue)
	{
		// Wrapping happens once here, so the revealed prefix never reflows as it grows. _textMesh
		// is set in Awake, so setting Text before Awake has run fails.
		_fullText = tk2dExtensions.GetWordWrappedString(pValue, _textMesh, MaximumWidth);
		_textCursor = 0;
		_timer = 0;
		UpdateText();
	}
	
	protected void UpdateText()
	{
		_textMesh.text = _fullText.Substring(0, _textCursor);
		_textMesh.Commit();
	}
}
