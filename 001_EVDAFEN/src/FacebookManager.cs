/*
 * Queues one Facebook post or dialog at a time and makes sure a login has happened before the
 * platform subclass receives it. The public post methods build a PendingAction and pass it to
 * SubmitAction. SubmitAction stores it in _pending and then either sends it straight to TryPost or
 * calls TryLogin first. The subclass must report the login outcome through OnLogin, which runs the
 * stored action on success and drops it on failure. Instance lazily creates an
 * AndroidFacebookManager, and the subclasses supply all platform work through the abstract
 * members.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace EVDAFEN
{
    /// <summary>
    /// Abstract plugin-agnostic class for managing communication with Facebook.
    /// 
    /// Allows interaction with Facebook and handles authentication requirements. This allows
    /// you to pass calls to Facebook without having to worry about whether the user has logged in yet.
    /// </summary>
    public abstract class FacebookManager
    {
        /// <summary>
        /// One queued request. Fields left unset keep their defaults, so Type is Post unless a
        /// dialog is asked for.
        /// </summary>
        protected class PendingAction
        {
            public PendingActionType	Type;
            public bool					IsImagePost;
            public string				Title;
            public string				Message;
            public string				Link;
            public string				LinkName;
            public string				LinkToImage;
            public string				Caption;
        }

        public enum PendingActionType{
            Post,
            Dialog
        }
        
        public enum ShareResponse{
            Success,
            Failed,
            Canceled
        }
        
        //============================================================
        #region Members
        
		private static FacebookManager	_instance				= null;
        protected PendingAction			_pending;
        /// <summary>
        /// Set by PostImage and never cleared or invoked in this class; because it is protected,
        /// subclasses can reach it.
        /// </summary>
        protected PostCallback			_callback;
        
        #endregion
        
        //============================================================
        #region Callback

        public delegate void PostCallback(ShareResponse pResponse);
        
        #endregion
        
        //============================================================
        #region Properties

        public static FacebookManager	Instance
        {
            // Creates the Android implementation on the first read and returns that same object on
            // every later read.
            get
            {
                if (_instance == null)
                    _instance = new AndroidFacebookManager();
                return		_instance;
            }
        }
        
        public bool	IsAuthorized
        {
            // Derived from the subclass's NeedsToLogin, so it is evaluated fresh on every read
            // rather than cached.
            get{ return !NeedsToLogin(); }
        }

		public abstract bool CanUseNativeComposer { get; }

		#endregion
        
        //============================================================
        #region Public
        
        public System.Action		OnAuthorized;
        
        public System.Action		OnAuthorizeFailed;
		
		//------------------------------------------------------------

        public void Authorize()
        {
            // Starts a login only when one is needed; an already authorized session raises no
            // OnAuthorized callback here.
            if (NeedsToLogin())
            {
                TryLogin();
            }
        }

		//------------------------------------------------------------
		
		public void PostMessage(string pMessage)
        {
            // A plain post: Type defaults to Post, IsImagePost to false, and only Message is
            // filled.
            SubmitAction(new PendingAction
            {
                Message = pMessage
            });
        }

		//------------------------------------------------------------
		
		public void PostImage(string pMessage, string pLink, string pLinkName, string pLinkToImage, string pCaption, PostCallback pCallback)
		{
			// Stored before submission so it is already in place if SubmitAction reaches TryPost
			// synchronously. It stays stored even when SubmitAction rejects the action because
			// another one is pending.
			_callback = pCallback;
			
			SubmitAction(new PendingAction
			{
				IsImagePost		= true,
				Message			= pMessage,
				Link			= pLink,
				LinkName		= pLinkName,
				LinkToImage		= pLinkToImage,
				Title			= pCaption
			});
		}

		//------------------------------------------------------------
		
		public void ShowPostDialog(string pTitle, string pCaption, string pMessage, string pLinkURL, string pPictureURL)
		{
			// Dialog requests use the same single pending slot and the same login check as posts;
			// only Type distinguishes them for TryPost.
			SubmitAction(new PendingAction
			{
				Type			= PendingActionType.Dialog,
				IsImagePost		= true,
				Link			= pLinkURL,
				LinkToImage		= pPictureURL,
				Title			= pTitle,
				Caption			= pCaption,
				Message			= pMessage
			});
		}
		
		//------------------------------------------------------------
		//------------------------------------------------------------
		
        /// <summary>
        /// Initializes the Facebook manager. This can be done once at startup. This is a non-blocking
        /// call and the status will be communicated through the other events / methods.
        /// </summary>
        public abstract void Initialize(string pAppId, string pAppSecret);
        
        /// <summary>
        /// Invokes a Graph API request
        /// </summary>
        public abstract void GraphRequest(string pPath, string pMethod, Action<object> pCallback);

		/// <summary>
		/// Invokes a Graph API request with arguments
		/// </summary>
		public abstract void GraphRequest(string pPath, string pMethod, Dictionary<string, object> pArguments, Action<object> pCallback);
        
		/// <summary>
		/// Gets set score for current user
		/// </summary>
		public abstract void GetScore(string pUserID, Action<object> pOnComplete);

		/// <summary>
		/// Submits current user's highscore
		/// </summary>
		public abstract void SubmitScore(string pUserID, int pScore);

		public abstract void ShowNativeComposer(string pText);

		public abstract void ShowNativeComposer(string pText, string pImagePath, string pLinkURL);

		public abstract void ReauthorizeWithPermissions(string[] pPermissions, Action pOnComplete);
		
		#endregion
        
        //============================================================
        #region Internal

        protected abstract bool NeedsToLogin();
		protected abstract void TryLogin();
		protected abstract void TryPost(PendingAction pAction);
        
        //------------------------------------------------------------
        
        protected void OnLogin(bool pSuccess)
        {
            if (pSuccess)
            {
                // The action runs through uFuga's Delay with 0.25 rather than directly. If nothing
                // is pending by then, ExecutePendingAction simply returns.
                uFuga.Instance.Delay(0.25f, ExecutePendingAction);
                if (OnAuthorized != null)
                    OnAuthorized();
            }
            else
            {
                Debug.LogError("Failed to log in to Facebook");
                if (OnAuthorizeFailed != null)
                    OnAuthorizeFailed();
                // Discarding the stored action lets SubmitAction accept a new one; if it stayed,
                // every later post would be rejected as already pending.
                _pending = null;
            }
        }

		//------------------------------------------------------------

		protected FacebookManager()
        {
        }
		
		//------------------------------------------------------------
		
		private void LoginOrExecutePendingAction()
        {
            // When a login is required, the action stays in _pending and runs later from OnLogin,
            // which the subclass must call once TryLogin completes.
            if (NeedsToLogin())
                TryLogin();
            else
                ExecutePendingAction();
        }

		//------------------------------------------------------------
		
        private void ExecutePendingAction()
        {
            if (_pending == null)
                return;
            var action = _pending;
            // The slot is cleared before TryPost runs, so TryPost, or code it triggers, can submit
            // another action without hitting the already-pending check.
            _pending = null;
            TryPost(action);
        }

		//------------------------------------------------------------
        
        private void SubmitAction(PendingAction pAction)
        {
            // Only one action can wait at a time: a second submission while one is pending is
            // logged and dropped, and the first one remains.
            if (_pending != null)
            {
                Debug.LogError("A Facebook action is already pending");
                return;
            }
            _pending = pAction;
            LoginOrExecutePendingAction();
        }

		#endregion
    }
}
