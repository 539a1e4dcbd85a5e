using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// One sound or piece of music that Audio is playing, on its own object with its own
	/// AudioSource. It can follow an object, fade, pause, and removes itself once it has finished.
	/// </summary>
	public class AudioUnit : MonoBehaviour
	{
		private AudioSource _source;
		private Transform _follow;
		private bool _isPaused;
		private bool _isStopped;

		private float _fadeFrom;
		private float _fadeTo;
		private float _fadeTime;
		private float _fadeElapsed;
		private bool _isFading;
		private bool _stopAfterFade;
		private float _lastRealtime;

		/// <summary>
		/// The id the unit was played under; null for a sound played without one.
		/// </summary>
		internal string Id { get; set; }

		/// <summary>
		/// True for music, false for a sound effect.
		/// </summary>
		internal bool IsMusic { get; private set; }

		/// <summary>
		/// 1 is the clip's own pitch.
		/// </summary>
		public float Pitch
		{
			get { return _source.pitch; }
			set { _source.pitch = value; }
		}

		internal AudioClip Clip
		{
			get { return _source.clip; }
		}

		/// <summary>
		/// True while the clip plays or is paused.
		/// </summary>
		internal bool IsAlive
		{
			get { return !_isStopped && (_isPaused || _source.isPlaying); }
		}

		internal bool IsMuted
		{
			get { return _source.mute; }
			set { _source.mute = value; }
		}

		/// <summary>
		/// Starts the clip at full volume.
		/// </summary>
		/// <param name="pFollow">The object to follow, or null to stay where the unit is.</param>
		internal void Play(string pId, AudioClip pClip, bool pIsMusic, bool pLoop, Transform pFollow)
		{
			Id = pId;
			IsMusic = pIsMusic;
			_follow = pFollow;
			_source = gameObject.GetComponent<AudioSource>();
			_source.clip = pClip;
			_source.loop = pLoop;
			_source.volume = 1f;
			_lastRealtime = Time.realtimeSinceStartup;
			FollowTarget();
			_source.Play();
		}

		/// <summary>
		/// Changes the volume from its present value to pVolume over pTime seconds of real time,
		/// and stops the unit at the end if pStop is set.
		/// </summary>
		internal void FadeTo(float pVolume, float pTime, bool pStop)
		{
			_fadeFrom = _source.volume;
			_fadeTo = pVolume;
			_fadeTime = pTime;
			_fadeElapsed = 0f;
			_isFading = true;
			_stopAfterFade = pStop;
			if (pTime <= 0f)
			{
				UpdateFade(0f);
			}
		}

		internal void FadeIn(float pTime)
		{
			_source.volume = 0f;
			FadeTo(1f, pTime, false);
		}

		/// <summary>
		/// Holds the clip until Resume. The stand-in's AudioSource has no pause of its own, so the
		/// clip starts again from its beginning on Resume.
		/// </summary>
		internal void Pause()
		{
			if (!_isPaused && _source.isPlaying)
			{
				_isPaused = true;
				_source.Stop();
			}
		}

		internal void Resume()
		{
			if (_isPaused)
			{
				_isPaused = false;
				_source.Play();
			}
		}

		/// <summary>
		/// Stops the clip; the unit is destroyed at the end of the frame.
		/// </summary>
		internal void Stop()
		{
			if (_isStopped)
			{
				return;
			}
			_isStopped = true;
			_isPaused = false;
			_isFading = false;
			if (_source != null)
			{
				_source.Stop();
			}
			Audio.Forget(this);
			Destroy(gameObject);
		}

		protected void Update()
		{
			float now = Time.realtimeSinceStartup;
			float elapsed = now - _lastRealtime;
			_lastRealtime = now;

			if (_isPaused || _isStopped)
			{
				return;
			}

			FollowTarget();

			if (_isFading)
			{
				UpdateFade(elapsed);
			}

			if (!_isStopped && !_source.isPlaying)
			{
				Stop();
			}
		}

		private void UpdateFade(float pElapsed)
		{
			_fadeElapsed += pElapsed;
			float t = _fadeTime > 0f ? Mathf.Clamp01(_fadeElapsed / _fadeTime) : 1f;
			_source.volume = Mathf.Lerp(_fadeFrom, _fadeTo, t);

			if (t >= 1f)
			{
				_isFading = false;
				if (_stopAfterFade)
				{
					Stop();
				}
			}
		}

		private void FollowTarget()
		{
			if (_follow != null)
			{
				transform.position = _follow.position;
			}
		}
	}
}
