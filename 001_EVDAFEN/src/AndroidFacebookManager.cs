using System;
using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// Facebook on Android. The Facebook sign-in is not part of this build: this class is a plain
	/// stand-in for it where nobody is ever signed in. A login answers "not signed in", so a
	/// waiting share is dropped and an image post reports failure; requests answer with nothing,
	/// and every callback the code waits for is still called.
	/// </summary>
	public class AndroidFacebookManager : FacebookManager
	{
		public AndroidFacebookManager() : base()
		{
		}

		public override bool CanUseNativeComposer
		{
			get { return false; }
		}

		public override void Initialize(string pAppId, string pAppSecret)
		{
		}

		public override void GraphRequest(string pPath, string pMethod, Action<object> pCallback)
		{
			GraphRequest(pPath, pMethod, null, pCallback);
		}

		/// <summary>
		/// Not signed in, so there is no answer: the callback gets null.
		/// </summary>
		public override void GraphRequest(string pPath, string pMethod, Dictionary<string, object> pArguments, Action<object> pCallback)
		{
			if (pCallback != null)
			{
				pCallback(null);
			}
		}

		public override void GetScore(string pUserID, Action<object> pOnComplete)
		{
			if (pOnComplete != null)
			{
				pOnComplete(null);
			}
		}

		public override void SubmitScore(string pUserID, int pScore)
		{
		}

		public override void ShowNativeComposer(string pText)
		{
		}

		public override void ShowNativeComposer(string pText, string pImagePath, string pLinkURL)
		{
		}

		public override void ReauthorizeWithPermissions(string[] pPermissions, Action pOnComplete)
		{
			if (pOnComplete != null)
			{
				pOnComplete();
			}
		}

		protected override bool NeedsToLogin()
		{
			return true;
		}

		/// <summary>
		/// The login fails; an image post waiting for it hears that it failed.
		/// </summary>
		protected override void TryLogin()
		{
			PendingAction waiting = _pending;
			OnLogin(false);
			if (waiting != null && waiting.IsImagePost && _callback != null)
			{
				_callback(ShareResponse.Failed);
			}
		}

		protected override void TryPost(PendingAction pAction)
		{
			if (pAction.IsImagePost && _callback != null)
			{
				_callback(ShareResponse.Failed);
			}
		}
	}
}
