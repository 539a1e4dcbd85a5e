using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
    /// <summary>
    /// Loader for a tower skin bundle.
    /// </summary>
    public class TowerSkinBundleLoader
    {
        /// <summary>
        /// The bundle load request.
        /// </summary>
        private WWW _request;

        /// <summary>
        /// The skin manifest load request.
        /// </summary>
        private AssetBundleRequest _manifestRequest;

        /// <summary>
        /// Keeping a reference to this WWW object is important to cache the assets that it's loaded.
        /// </summary>
        private static Dictionary<string, WWW> _requestCache = new Dictionary<string, WWW>();

        /// <summary>
        /// Creates a new tower skin loader.
        /// </summary>
        public TowerSkinBundleLoader(string pSkinId)
        {
            if (!_requestCache.TryGetValue(pSkinId, out _request))
            {
                var url = AssetBundleBaseURL + pSkinId + ".assetbundle";
                Debug.Log("Loading asset bundle from " + url);
                _request = new WWW(url);

                _requestCache.Add(pSkinId, _request);
            }
        }

        /// <summary>
        /// Waits until the bundle has been loaded.
        /// </summary>
        public IEnumerator WaitForReady()
        {
            if (!IsReady && !HasError)
            {
                yield return _request;
            }
            
            if (!IsReady && !HasError)
            {
                yield return _manifestRequest;
            }
        }

        /// <summary>
        /// Returns true IFF both the asset bundle is both loading and the asset has been loaded.
        /// </summary>
        public bool IsReady
        {
            get
            {
                if (_request == null)
                {
                    return false;
                }
                if (!_request.isDone)
                {
                    return false;
                }
                if (HasError)
                {
                    return false;
                }
                
                if (_manifestRequest == null)
                {
                    _manifestRequest = _request.assetBundle.LoadAsync("TowerSkinManifest", typeof(TowerSkinManifest));
                }

                return _manifestRequest.isDone;
            }
        }

        /// <summary>
        /// Returns true if any error has been encountered while loading the bundle or the asset within.
        /// </summary>
        public bool HasError
        {
            get
            {
                if (_request == null)
                {
                    return false;
                }

                if (_request.isDone && !string.IsNullOrEmpty(_request.error))
                {
                    return true;
                }

                if (_manifestRequest != null && _manifestRequest.asset == null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the error message from the latest load attempt.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (_manifestRequest != null && _manifestRequest.asset == null)
                {
                    return "Couldn't locate asset in asset bundle";
                }

                if (_request.isDone)
                {
                    return _request.error;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the TowerSkinManifest from the newly-loaded asset bundle.
        /// </summary>
        public TowerSkinManifest Manifest
        {
            get
            {
                if (!IsReady)
                {
                    throw new System.InvalidOperationException("Not ready");
                }

                return (TowerSkinManifest)_manifestRequest.asset;
            }
        }

        /// <summary>
        /// Returns the asset bundle base path depending on the runtime environment.
        /// </summary>
        public static string AssetBundleBaseURL
        {
            get
            {
                if (Application.isEditor)
                {
#if UNITY_IPHONE
                    return "file://" + Application.dataPath + "/../AssetBundles-iOS/";
#else
                    return "file://" + Application.dataPath + "/../AssetBundles-Generic/";
#endif
                }

                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        return "file://" + Application.dataPath + "/../AssetBundles-iOS/";
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.OSXPlayer:
                        return "file://" + Application.dataPath + "/AssetBundles-Generic/";
                    default:
                        throw new System.NotImplementedException("Can't locate asset bundle path on platform " + Application.platform);
                }
            }
        }
    }
}
