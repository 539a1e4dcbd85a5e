// Stand-in for the Unity engine's AudioClip: a sound asset with a name and a length (1 s unless the
// host sets another); nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float _length = 1f;

		/// <summary>Seconds.</summary>
		public float length
		{
			get { return _length; }
			set { _length = value; }
		}
	}
}
