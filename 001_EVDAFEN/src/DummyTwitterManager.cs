using System;

namespace EVDAFEN
{
	/// <summary>
	/// Twitter without a Twitter sign-in: a plain stand-in where nobody is ever signed in and
	/// there is no native composer (so the game hides its Twitter button). Authorize answers
	/// "not signed in", and nothing is posted.
	/// </summary>
	public class DummyTwitterManager : TwitterManager
	{
		public DummyTwitterManager() : base()
		{
		}

		public override bool IsAuthorized
		{
			get { return false; }
		}

		public override bool IsNativeComposerSupported
		{
			get { return false; }
		}

		public override bool CanUseNativeComposer
		{
			get { return false; }
		}

		public override void Initialize(string pConsumerKey, string pConsumerSecret)
		{
		}

		public override void Authorize(Action<bool> pCallback)
		{
			if (pCallback != null)
			{
				pCallback(false);
			}
		}

		public override void PostStatusUpdate(string pText)
		{
		}

		public override void ShowNativeComposer(string pText)
		{
		}

		public override void ShowNativeComposer(string pText, string pImagePath, string pLinkURL)
		{
		}
	}
}
