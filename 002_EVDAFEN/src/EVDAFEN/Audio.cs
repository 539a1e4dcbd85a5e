using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Plays the game's sounds and music. Each sound runs as an AudioUnit on a hidden object that
	/// survives scene loads. A sound played under an id is not started again while that id still
	/// plays. The mute flags are kept in the player preferences.
	/// </summary>
	public static class Audio
	{
		/// <summary>
		/// The id the music plays under.
		/// </summary>
		private const string MusicId = "_music_";

		private const string SoundEffectsMutedKey = "audio_sfx_muted";
		private const string MusicMutedKey = "audio_music_muted";

		private static GameObject _root;
		private static List<AudioUnit> _units = new List<AudioUnit>();

		/// <summary>
		/// Muted sound effects still play, silently.
		/// </summary>
		public static bool IsSoundEffectsMuted
		{
			get { return PlayerPrefs.GetInt(SoundEffectsMutedKey) == 1; }
			set
			{
				PlayerPrefs.SetInt(SoundEffectsMutedKey, value ? 1 : 0);
				PlayerPrefs.Save();
				foreach (AudioUnit unit in LiveUnits())
				{
					if (!unit.IsMusic)
					{
						unit.IsMuted = value;
					}
				}
			}
		}

		/// <summary>
		/// Muting stops the music, and no music starts while muted.
		/// </summary>
		public static bool IsMusicMuted
		{
			get { return PlayerPrefs.GetInt(MusicMutedKey) == 1; }
			set
			{
				PlayerPrefs.SetInt(MusicMutedKey, value ? 1 : 0);
				PlayerPrefs.Save();
				if (value)
				{
					foreach (AudioUnit unit in LiveUnits())
					{
						if (unit.IsMusic)
						{
							unit.Stop();
						}
					}
				}
			}
		}

		public static AudioUnit Play(AudioClip pClip)
		{
			return Play(null, pClip);
		}

		public static AudioUnit Play(string pId, AudioClip pClip)
		{
			return PlaySound(pId, pClip, false, null);
		}

		public static AudioUnit Play(string pId, AudioClip pClip, Vector3 pPosition)
		{
			AudioUnit unit = PlaySound(pId, pClip, false, null);
			if (unit != null)
			{
				unit.transform.position = pPosition;
			}
			return unit;
		}

		/// <summary>
		/// The sound follows pFollow while it plays.
		/// </summary>
		public static AudioUnit Play(string pId, AudioClip pClip, Transform pFollow, bool useLoop)
		{
			return PlaySound(pId, pClip, useLoop, pFollow);
		}

		/// <summary>
		/// Plays one of the clips, chosen at random.
		/// </summary>
		public static AudioUnit PlayRandom(AudioClip[] pClips)
		{
			return Play(pClips.Choose());
		}

		public static AudioUnit PlayRandom(string pId, AudioClip[] pClips, Vector3 pPosition)
		{
			return Play(pId, pClips.Choose(), pPosition);
		}

		public static AudioUnit PlayRandom(string pId, AudioClip[] pClips, Transform pFollow)
		{
			return Play(pId, pClips.Choose(), pFollow, false);
		}

		/// <summary>
		/// Loops the clip as the music, in place of the music playing. The same clip already
		/// playing goes on undisturbed.
		/// </summary>
		public static void PlayMusic(AudioClip pClip)
		{
			AudioUnit music = GetAudioUnit(MusicId);
			if (music != null)
			{
				if (music.Clip == pClip)
				{
					return;
				}
				music.Stop();
			}
			StartMusic(pClip);
		}

		/// <summary>
		/// Fades the music playing out and the clip in, both over pTime seconds.
		/// </summary>
		public static void CrossFadeMusic(float pTime, AudioClip pClip)
		{
			AudioUnit music = GetAudioUnit(MusicId);
			if (music != null)
			{
				if (music.Clip == pClip)
				{
					return;
				}
				// No longer the music, so the new music can take the id.
				music.Id = null;
				music.FadeTo(0f, pTime, true);
			}

			AudioUnit next = StartMusic(pClip);
			if (next != null)
			{
				next.FadeIn(pTime);
			}
		}

		public static void Stop(string pId)
		{
			foreach (AudioUnit unit in LiveUnits())
			{
				if (unit.Id == pId)
				{
					unit.Stop();
				}
			}
		}

		public static void FadeOutAndStop(string pId, float pTime)
		{
			foreach (AudioUnit unit in LiveUnits())
			{
				if (unit.Id == pId)
				{
					unit.FadeTo(0f, pTime, true);
				}
			}
		}

		public static void PauseAll()
		{
			foreach (AudioUnit unit in LiveUnits())
			{
				unit.Pause();
			}
		}

		public static void ResumeAll()
		{
			foreach (AudioUnit unit in LiveUnits())
			{
				unit.Resume();
			}
		}

		public static void StopAll()
		{
			foreach (AudioUnit unit in LiveUnits())
			{
				unit.Stop();
			}
		}

		/// <summary>
		/// The unit playing under the id, or null; "_music_" gives the music.
		/// </summary>
		public static AudioUnit GetAudioUnit(string pId)
		{
			foreach (AudioUnit unit in LiveUnits())
			{
				if (unit.Id == pId)
				{
					return unit;
				}
			}
			return null;
		}

		/// <summary>
		/// Called by a unit that has stopped.
		/// </summary>
		internal static void Forget(AudioUnit pUnit)
		{
			_units.Remove(pUnit);
		}

		private static AudioUnit PlaySound(string pId, AudioClip pClip, bool pLoop, Transform pFollow)
		{
			if (pClip == null)
			{
				return null;
			}

			if (pId != null)
			{
				AudioUnit playing = GetAudioUnit(pId);
				if (playing != null)
				{
					return playing;
				}
			}

			AudioUnit unit = CreateUnit(pClip.name);
			unit.Play(pId, pClip, false, pLoop, pFollow);
			unit.IsMuted = IsSoundEffectsMuted;
			return unit;
		}

		private static AudioUnit StartMusic(AudioClip pClip)
		{
			if (pClip == null || IsMusicMuted)
			{
				return null;
			}

			AudioUnit unit = CreateUnit(pClip.name);
			unit.Play(MusicId, pClip, true, true, null);
			return unit;
		}

		private static AudioUnit CreateUnit(string pName)
		{
			// The root goes with everything else when the engine is reset.
			if (_root == null)
			{
				_root = new GameObject("Audio");
				Object.DontDestroyOnLoad(_root);
				_units.Clear();
			}

			GameObject unitObject = new GameObject("Audio " + pName);
			unitObject.transform.parent = _root.transform;
			unitObject.AddComponent<AudioSource>();
			AudioUnit unit = unitObject.AddComponent<AudioUnit>();
			_units.Add(unit);
			return unit;
		}

		/// <summary>
		/// A copy of the units that play or are paused, safe to change the list while walking it.
		/// </summary>
		private static List<AudioUnit> LiveUnits()
		{
			List<AudioUnit> live = new List<AudioUnit>();
			foreach (AudioUnit unit in _units)
			{
				if (unit != null && unit.IsAlive)
				{
					live.Add(unit);
				}
			}
			return live;
		}
	}
}
