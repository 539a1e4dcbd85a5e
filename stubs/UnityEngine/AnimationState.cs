// Stand-in for the Unity engine's AnimationState: the state of one clip of an Animation.
namespace UnityEngine
{
	public class AnimationState
	{
		private readonly string _name;

		internal AnimationState(string pName)
		{
			_name = pName;
		}

		public string name
		{
			get { return _name; }
		}
	}
}
