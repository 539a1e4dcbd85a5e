using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// What the game still takes from the iTween library, done with GoKit or by hand: iTween's
	/// ease names, which the scenes hold, and the punch effects. Callable as extension methods or
	/// plainly.
	/// </summary>
	public static class TweenCompat
	{
		/// <summary>
		/// The GoKit ease with the same curve as an iTween ease. GoKit has no spring and no punch:
		/// a spring overshoots and settles as BackOut does; a punch returns to where it started,
		/// which no from-to ease does, so it runs linearly.
		/// </summary>
		public static EaseType ConvertEaseType(iTween.EaseType pEaseType)
		{
			switch (pEaseType)
			{
				case iTween.EaseType.spring: return EaseType.BackOut;
				case iTween.EaseType.easeInQuad: return EaseType.QuadIn;
				case iTween.EaseType.easeOutQuad: return EaseType.QuadOut;
				case iTween.EaseType.easeInOutQuad: return EaseType.QuadInOut;
				case iTween.EaseType.easeInCubic: return EaseType.CubicIn;
				case iTween.EaseType.easeOutCubic: return EaseType.CubicOut;
				case iTween.EaseType.easeInOutCubic: return EaseType.CubicInOut;
				case iTween.EaseType.easeInSine: return EaseType.SineIn;
				case iTween.EaseType.easeOutSine: return EaseType.SineOut;
				case iTween.EaseType.easeInOutSine: return EaseType.SineInOut;
				case iTween.EaseType.easeInCirc: return EaseType.CircIn;
				case iTween.EaseType.easeOutCirc: return EaseType.CircOut;
				case iTween.EaseType.easeInOutCirc: return EaseType.CircInOut;
				case iTween.EaseType.easeInBack: return EaseType.BackIn;
				case iTween.EaseType.easeOutBack: return EaseType.BackOut;
				case iTween.EaseType.easeInOutBack: return EaseType.BackInOut;
				case iTween.EaseType.easeInBounce: return EaseType.BounceIn;
				case iTween.EaseType.easeOutBounce: return EaseType.BounceOut;
				case iTween.EaseType.easeInOutBounce: return EaseType.BounceInOut;
				default: return EaseType.Linear;
			}
		}

		/// <summary>
		/// Swells the scale by up to pAmount and lets it wobble back to where it was, over pTime
		/// seconds.
		/// </summary>
		public static void PunchScale(this Transform pTransform, Vector3 pAmount, float pTime)
		{
			GetPuncher(pTransform).Scale.Start(pTransform.localScale, pAmount, pTime);
		}

		/// <summary>
		/// Knocks the local position by up to pAmount and lets it wobble back to where it was, over
		/// pTime seconds.
		/// </summary>
		public static void PunchPosition(this Transform pTransform, Vector3 pAmount, float pTime)
		{
			GetPuncher(pTransform).Position.Start(pTransform.localPosition, pAmount, pTime);
		}

		private static Puncher GetPuncher(Transform pTransform)
		{
			Puncher puncher = pTransform.GetComponent<Puncher>();
			if (puncher == null)
			{
				puncher = pTransform.gameObject.AddComponent<Puncher>();
			}
			return puncher;
		}

		/// <summary>
		/// One punch: an offset that swings out and back twice while it dies away. A punch that
		/// starts while one runs keeps the first one's rest value, so punches do not add up.
		/// </summary>
		private class Punch
		{
			/// <summary>
			/// Half swings during one punch.
			/// </summary>
			private const float HalfSwings = 4f;

			private Vector3 _rest;
			private Vector3 _amount;
			private float _time;
			private float _elapsed;
			private bool _isRunning;

			public void Start(Vector3 pCurrent, Vector3 pAmount, float pTime)
			{
				if (!_isRunning)
				{
					_rest = pCurrent;
				}
				_amount = pAmount;
				_time = pTime;
				_elapsed = 0f;
				_isRunning = true;
			}

			/// <summary>
			/// Advances the punch and returns the value it gives, or false once it is over.
			/// </summary>
			public bool Advance(float pDeltaTime, out Vector3 pValue)
			{
				pValue = _rest;
				if (!_isRunning)
				{
					return false;
				}

				_elapsed += pDeltaTime;
				if (_time <= 0f || _elapsed >= _time)
				{
					_isRunning = false;
					return true;
				}

				float t = _elapsed / _time;
				pValue = _rest + _amount * (Mathf.Sin(t * Mathf.PI * HalfSwings) * (1f - t));
				return true;
			}
		}

		/// <summary>
		/// Runs the punches of one object each frame.
		/// </summary>
		private class Puncher : MonoBehaviour
		{
			public Punch Scale = new Punch();
			public Punch Position = new Punch();

			protected void Update()
			{
				Vector3 value;
				if (Scale.Advance(Time.deltaTime, out value))
				{
					transform.localScale = value;
				}
				if (Position.Advance(Time.deltaTime, out value))
				{
					transform.localPosition = value;
				}
			}
		}
	}
}
