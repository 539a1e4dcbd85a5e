using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
    /// <summary>
    /// Utility class to abstract an action when a tower skin becomes ready.
    /// </summary>
    public class TowerSkinProxy
    {
        /// <summary>
        /// The loader object.
        /// </summary>
        private TowerSkinBundleLoader _loader;

        /// <summary>
        /// Creates a new tower skin proxy.
        /// </summary>
        public TowerSkinProxy(string pSkinId)
        {
            // Loaders share one cached request per skin id. Several proxies for the same skin
            // therefore reuse a single bundle download instead of loading it again.
            _loader = new TowerSkinBundleLoader(pSkinId);
        }

        /// <summary>
        /// Schedules an action to occur when this skin is ready, or immediately instantiates the action is the skin
        /// has already been instantiated.
        /// </summary>
        public void WaitForReady(System.Action<TowerSkinProxy> pOnReady)
        {
            if (pOnReady == null)
            {
                throw new System.ArgumentNullException("pOnReady");
            }

            // When the skin is already loaded, the callback runs synchronously before WaitForReady
            // returns. Callers must not rely on it running later.
            if (IsReady)
            {
                pOnReady(this);
            }
            else
            {
                // This class is not a MonoBehaviour, so the coroutine runs on the shared uFuga
                // instance and stops if that object is destroyed.
                uFuga.Instance.StartCoroutine(WaitForReady_Coroutine(pOnReady));
            }
        }

        /// <summary>
        /// A coroutine.
        /// </summary>
        private IEnumerator WaitForReady_Coroutine(System.Action<TowerSkinProxy> pOnReady)
        {
            // This waits for both the bundle download and the manifest asset load.
            yield return uFuga.Instance.StartCoroutine(_loader.WaitForReady());

            // On error the callback is never invoked; the failure is only logged. Callers waiting
            // on it receive nothing.
            if (_loader.HasError)
            {
                Debug.LogError("Could not load tower skin: " + _loader.ErrorMessage);
            }
            else
            {
                pOnReady(this);
            }
        }

        /// <summary>
        /// The manifest.
        /// </summary>
        public TowerSkinManifest Manifest
        {
            get
            {
                if (!IsReady)
                {
                    throw new System.InvalidOperationException("Not ready");
                }

                return _loader.Manifest;
            }
        }
        
        /// <summary>
        /// Returns true IFF the asset bundle is both loaded and has a valid asset instantiated within it.
        /// </summary>
        public bool IsReady
        {
            get { return _loader.IsReady; }
        }

        /// <summary>
        /// Returns true IFF an error occurred during the skin load.
        /// </summary>
        public bool HasError
        {
            get { return _loader.HasError || (_loader.IsReady && _loader.Manifest == null); }
        }

        /// <summary>
        /// Returns the error encountered during the skin load.
        /// </summary>
        public string ErrorMessage
        {
            get { return _loader.ErrorMessage; }
        }
    }
}
