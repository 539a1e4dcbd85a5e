/*
 * Routes a tweet through the first available of three paths and leaves all platform work to
 * subclasses. Tweet prefers the native composer. If that is unavailable, it posts a status update
 * directly when already authorized; otherwise it authorizes first and posts only if that succeeds.
 * Instance lazily creates a DummyTwitterManager.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
    public abstract class TwitterManager
    {
        //============================================================
        #region Members
        
        private static TwitterManager	_instance					= null;
        
        #endregion

        //============================================================
        #region Properties
        
        public static TwitterManager	Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DummyTwitterManager();
                return	_instance;
            }
        }

        public abstract bool	IsAuthorized { get; }
        public abstract bool	IsNativeComposerSupported { get; }
        public abstract bool	CanUseNativeComposer { get; }

        #endregion

        //============================================================
        #region Public
        
		/// <summary>
        /// Initializes the Twitter manager. This can be done once at startup. This is a non-blocking
        /// call and the status will be communicated through the other events / methods.
        /// </summary>
        public abstract void Initialize(string pConsumerKey, string pConsumerSecret);
        
		//------------------------------------------------------------
		
		public void Tweet(string pText)
        {
            // The composer check wins even when the user is authorized, so PostStatusUpdate is
            // reached only when no native composer can be used.
            if (CanUseNativeComposer)
            {
                ShowNativeComposer(pText);
            }
            else if (IsAuthorized)
            {
                PostStatusUpdate(pText);
            }
            else
            {
                // A failed authorization ends the call silently: the text is not kept or retried,
                // and the caller gets no result.
                Authorize((bool pOk) =>
                {
                    if (pOk)
                    {
                        PostStatusUpdate(pText);
                    }
                });
            }
        }

        //------------------------------------------------------------
        
        public abstract void Authorize(Action<bool> pCallback);
        
		/// <summary>
        /// Posts a status update, assuming authentication is possible
        /// </summary>
        public abstract void PostStatusUpdate(string pText);

        public abstract void ShowNativeComposer(string pText);

        public abstract void ShowNativeComposer(string pText, string pImagePath, string pLinkURL);
        
		#endregion
        
        //============================================================
        #region Internal
        
		protected TwitterManager()
		{
		}
		
		#endregion
    }
}
