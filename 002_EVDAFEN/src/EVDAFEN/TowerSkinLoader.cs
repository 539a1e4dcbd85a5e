/*
 * Resolves a skin id to a manifest, preferring the static collection and otherwise falling back to
 * a TowerSkinProxy kept for each id.
 */
using System.Collections.Generic;

namespace EVDAFEN
{
    public class TowerSkinLoader
    {
        public StaticTowerSkinCollection StaticSkinsCollection;

        protected Dictionary<string, TowerSkinProxy> _cachedProxies = new Dictionary<string, TowerSkinProxy>();

        public TowerSkinLoader()
        {

        }

        public TowerSkinManifest GetSkin(string pId)
        {
            if (StaticSkinsCollection != null)
            {
                TowerSkinManifest skin = StaticSkinsCollection.GetSkin(pId);
                if (skin != null)
                {
                    return skin;
                }
            }

            TowerSkinProxy proxy;
            // The proxy is created once and cached, so repeated calls for the same id check the
            // same proxy. The result stays null until the proxy reports IsReady, and callers must
            // ask again later.
            if (!_cachedProxies.TryGetValue(pId, out proxy))
            {
                proxy = new TowerSkinProxy(pId);
                _cachedProxies.Add(pId, proxy);
            }

            if (proxy.IsReady)
            {
                return proxy.Manifest;
            }
            return null;
        }
    }
}
