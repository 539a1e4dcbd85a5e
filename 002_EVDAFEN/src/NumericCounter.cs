/*
 * Shows Value as text each frame. Decreases appear at once, while increases count up in TickerStep
 * steps every TickerInterval seconds, or jump at once when the interval is zero or less.
 */
using UnityEngine;
using EVDAFEN;

public abstract class NumericCounter : MonoBehaviour
{
	public float TickerInterval;
	public int TickerStep;

	protected tk2dTextMesh _textMesh;
	protected int _lastKnownValue;
	protected float _tickUpTimer;

	protected abstract int Value
	{
		get;
	}

	protected void Awake()
	{
		_textMesh = GetComponent<tk2dTextMesh>();
	}

	protected void Update()
	{
		bool updateText = false;

		if (_lastKnownValue > Value)
		{
			_lastKnownValue = Value;
			updateText = true;
		}
		else if (_lastKnownValue < Value)
		{
			_tickUpTimer += Time.deltaTime;

			if (TickerInterval <= 0)
			{
				_lastKnownValue = Value;
				updateText = true;
			}
			else
			{
				// Frames with no change preset the timer to one interval, so a rise ticks on its
				// first frame. With step 5, going from 0 to 12 shows 5, then 10, then 12, which
				// Mathf.Min clamps.
				while (_tickUpTimer > TickerInterval && _lastKnownValue < Value)
				{
					_tickUpTimer -= TickerInterval;
					_lastKnownValue = Mathf.Min(_lastKnownValue+TickerStep, Value);
					updateText = true;
				}
			}
		}
		else
		{
			_tickUpTimer = TickerInterval;
		}

		if (updateText)
		{
			_textMesh.text = TextUtility.FormatInteger(_lastKnownValue);
			_textMesh.Commit();
		}
	}
}
