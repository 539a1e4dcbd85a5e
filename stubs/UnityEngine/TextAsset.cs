// Stand-in for the Unity engine's TextAsset: the text of a file in a Resources folder.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly string _text;

		public TextAsset(string text)
		{
			_text = text;
		}

		public string text
		{
			get { return _text; }
		}
	}
}
