/*
 * Shows and hides a shared loading screen built from a separately loaded scene. Show loads the
 * LoadingScreen scene additively and, 0.05 seconds later, finds its LoadingScreenContent object
 * and asks that behaviour to fade in. BecameVisible is raised once the fade reports it has
 * finished. Hide starts the fade-out and raises BecameInvisible straight away, without waiting for
 * the fade.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
    public class LoadingScreen
    {
        public event Action BecameVisible;
        public event Action BecameInvisible;

        protected bool _isShowing = false;

        protected LoadingScreenBehavior _rootObject;

        private static LoadingScreen _instance;

        public LoadingScreen()
        {
        }

        public bool IsVisible
        {
            get { return _isShowing; }
        }

        /// <summary>
        /// Repeat calls while the screen is shown are ignored, so the scene is loaded only once per
        /// show.
        /// </summary>
        public void Show()
        {
            if (_isShowing)
            {
                return;
            }

            _isShowing = true;
            Application.LoadLevelAdditive("LoadingScreen");

            // The delay gives the additively loaded scene time to appear before PostShow searches
            // for it by name.
            uFuga.Instance.Delay(0.05f, PostShow);
        }

        protected void PostShow()
        {
            GameObject loadingScreenContent = GameObject.Find("LoadingScreenContent");
            if (loadingScreenContent != null)
            {
                _rootObject = loadingScreenContent.GetComponent<LoadingScreenBehavior>();
            }
            else
            {
                _rootObject = null;
            }

            if (_rootObject == null)
            {
                Debug.LogError("Can't locate loading screen root");
            }
            else if (!_isShowing)
            {
                // Hidden before the root was found: the fade-out Hide could not start runs now.
                HideGameObjects();
            }
            else
            {
                _rootObject.BecameVisible += OnFadeIn;
                _rootObject.FadeIn();
            }
        }

        /// <summary>
        /// Unsubscribes itself so a later fade-in does not raise BecameVisible twice.
        /// </summary>
        protected void OnFadeIn()
        {
            _rootObject.BecameVisible -= OnFadeIn;

            if (BecameVisible != null)
            {
                BecameVisible();
            }
        }

        public void Hide()
        {
            if (!_isShowing)
            {
                return;
            }

            HideGameObjects();
            _isShowing = false;

            if (BecameInvisible != null)
            {
                BecameInvisible();
            }
        }

        private void HideGameObjects()
        {
            if (_rootObject != null)
            {
                _rootObject.FadeOut();
            }
        }

        /// <summary>
        /// Created lazily on first access and kept for the rest of the run.
        /// </summary>
        public static LoadingScreen Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LoadingScreen();
                }
                return _instance;
            }
        }
    
    
    }
}
