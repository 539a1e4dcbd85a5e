// Stand-in for the Unity engine's AudioSource: nothing is heard. It keeps its settings and plays in
// simulated real time: isPlaying from Play until Stop, or until the clip's length has passed when not
// looping; PlayOneShot plays for the length of its clip.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField]
		private AudioClip _clip;

		[SerializeField]
		private float _volume = 1f;

		[SerializeField]
		private float _pitch = 1f;

		[SerializeField]
		private bool _loop;

		[SerializeField]
		private bool _mute;

		private bool _playing;
		private double _playEnd;
		private double _oneShotEnd;

		public AudioClip clip
		{
			get { return _clip; }
			set { _clip = value; }
		}

		public float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return _pitch; }
			set { _pitch = value; }
		}

		public bool loop
		{
			get { return _loop; }
			set { _loop = value; }
		}

		public bool mute
		{
			get { return _mute; }
			set { _mute = value; }
		}

		public bool isPlaying
		{
			get
			{
				double now = Time._realtime;
				bool main = _playing && (object)_clip != null && (_loop || now < _playEnd);
				return main || now < _oneShotEnd;
			}
		}

		public void Play()
		{
			if (!CanPlay())
			{
				return;
			}
			_playing = true;
			_playEnd = Time._realtime + ((object)_clip == null ? 0f : _clip.length);
		}

		public void Stop()
		{
			_playing = false;
			_oneShotEnd = 0.0;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if ((object)clip == null || !CanPlay())
			{
				return;
			}
			double end = Time._realtime + clip.length;
			if (end > _oneShotEnd)
			{
				_oneShotEnd = end;
			}
		}

		private bool CanPlay()
		{
			if (!enabled || (object)_gameObject == null || !_gameObject.IsLive)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return false;
			}
			return true;
		}
	}
}
