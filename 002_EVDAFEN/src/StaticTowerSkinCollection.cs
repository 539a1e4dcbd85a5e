using UnityEngine;


public class StaticTowerSkinCollection : ScriptableObject {
	public TowerSkinManifest[] Skins;

	// Yes, even the static manifest collection is queried by string ID, turns out.
	public TowerSkinManifest GetSkin(string pId) {
		foreach (TowerSkinManifest manifest in Skins) {
			if (manifest.Id == pId) {
				return manifest;
			}
		}
		return null;
	}
}
