/*
 * Shows the game's score multiplier as text such as "3X" whenever it changes. Any value other than
 * 1 also punches the scale and plays a sound.
 */
using UnityEngine;
using EVDAFEN;

public class ScoreMultiplierText : MonoBehaviour
{
	public GameContext GameContext;

	protected tk2dTextMesh _textMesh;
	protected int _lastKnownValue;

	public AudioClip[] MultiplierSounds;

	protected void Awake()
	{
		_textMesh = GetComponent<tk2dTextMesh>();
	}

	protected void Update()
	{
		if(GameContext != null && _textMesh != null && _lastKnownValue != GameContext.ScoreMultiplier)
		{
			_lastKnownValue = GameContext.ScoreMultiplier;
			_textMesh.text = _lastKnownValue + "X";

			if(_lastKnownValue != 1)
			{
				TweenCompat.PunchScale(transform, Vector3.one, 0.5f);

				// Sounds start at multiplier 2, which plays index 0. Multipliers beyond the end of
				// the array reuse the last clip.
				int audioIndex = Mathf.Clamp(_lastKnownValue-2, 0, MultiplierSounds.Length-1);

				Audio.Play("multiplier", MultiplierSounds[audioIndex]);
			}
			
			_textMesh.Commit();
		}
	}
}
