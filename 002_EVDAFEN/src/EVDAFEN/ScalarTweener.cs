using UnityEngine;
using System;

namespace EVDAFEN
{
	/// <summary>
	/// Scalar tweener can tween from a value to another value with given ease options.
	/// We made this because tween sometimes fail in big slowdowns, because Unity doesn't call OnTweenComplete and other funcs.
	/// </summary>
	public class ScalarTweener
	{
		/// <summary>
		/// Value of the tweener.
		/// </summary>
		public float Value { get; private set; }

		/// <summary>
		/// Is this tweener currently running?
		/// </summary>
		public bool IsRunning { get { return _timer<_endTime; } }

		/// <summary>
		/// If set to true, tweener will ignore Time.timeScale.
		/// </summary>
		public bool TimescaleIndependent=false;
		
		/// <summary>
		/// GoKit ease signature: time, start value, change, duration. Duration is always 1 here, so
		/// time is passed as 0..1.
		/// </summary>
		private Func<float,float,float,float,float> _easeFunction;
		private float _fromValue,_diffValue;
		private float _endTime,_timer,_lastRealTime;

		/// <summary>
		/// Stops the tweener.
		/// </summary>
		public void Stop()
		{
			// Setting both to zero makes IsRunning false without changing Value.
			_timer=_endTime=0f;
		}

		/// <summary>
		/// Starts the tweener.
		/// </summary>
		/// <param name="pFrom">Value from.</param>
		/// <param name="pTo">Value to.</param>
		/// <param name="pTime">Time to take.</param>
		/// <param name="pEaseType">Ease type to use.</param>
		public void Start(float pFrom,float pTo,float pTime,EaseType pEaseType=EaseType.Linear)
		{
			Start (pFrom,pTo,0,pTime,pEaseType);
		}

		/// <summary>
		/// Starts the tweener.
		/// </summary>
		/// <param name="pFrom">Value from.</param>
		/// <param name="pTo">Value to.</param>
		/// <param name="pDelay">Value start delay.</param>
		/// <param name="pTime">Time to take.</param>
		/// <param name="pEaseType">Ease type to use.</param>
		public void Start(float pFrom,float pTo,float pDelay, float pTime,EaseType pEaseType=EaseType.Linear)
		{
			_easeFunction=GoTweenUtils.easeFunctionForType (pEaseType);
			// A negative timer serves as the delay. With a delay of 0.5 and a time of 2, the value
			// holds at the start for 0.5 s, then eases for 2 s.
			_timer=-pDelay;
			_endTime=pTime;
			_fromValue=pFrom;
			_diffValue=pTo-pFrom;
			_lastRealTime=Time.realtimeSinceStartup;
			// With a zero or negative time and no delay, the tween is not running and Value jumps
			// straight to the end value.
			if (_timer<_endTime)
			{
				Value=_fromValue;
			}
			else
			{
				Value=_easeFunction(1,_fromValue,_diffValue,1);
			}
		}

		/// <summary>
		/// Update the tweener. Advances the timer and recalculates Value.
		/// </summary>
		public void Update()
		{
			if (IsRunning)
			{
				if (TimescaleIndependent)
				{
					// Measured from the last real time sample, so the first step after Start
					// includes the time since Start was called.
					_timer+=Time.realtimeSinceStartup-_lastRealTime;
					_lastRealTime=Time.realtimeSinceStartup;
				}
				else
				{
					_timer += Time.deltaTime;
				}
				// No value is computed while still in the delay.
				if (_timer>=0)
					Value=_easeFunction(Mathf.Clamp01(_timer/_endTime),_fromValue,_diffValue,1);
			}
			
		}
	}
}
