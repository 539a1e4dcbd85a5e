// Stand-in for the Unity engine's Animation: nothing animates. Any clip name gives a state, and
// Play records the clip being played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		private string _playing;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!_states.TryGetValue(name, out state))
				{
					state = new AnimationState(name);
					_states[name] = state;
				}
				return state;
			}
		}

		public bool Play(string animation)
		{
			_playing = animation;
			return true;
		}

		/// <summary>Whether that clip is the one last played.</summary>
		public bool IsPlaying(string name)
		{
			return _playing == name;
		}
	}
}
