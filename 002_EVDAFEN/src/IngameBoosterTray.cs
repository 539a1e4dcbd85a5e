/*
 * Shows a row of small icons, one for each booster enabled in the current game, spaced Spacing
 * apart. Icons are created and laid out on GameStarting and destroyed on GameEnded. HideIcon
 * shrinks one icon away and then slides the rest into closed-up positions.
 */
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

public class IngameBoosterTray : MonoBehaviour {
	public GameContext GameContext;
	public BoosterDatabaseManifest BoosterDatabase;
	public tk2dSprite IconPrefab;
	public Vector2 Spacing;
	
	/// <summary>
	/// Keyed by booster id; a booster id repeated in EnabledBoosters would make Add throw.
	/// </summary>
	private Dictionary<string, tk2dSprite> _activeIcons = new Dictionary<string, tk2dSprite>();
	private static readonly TweenConfig _hideIconTween = new TweenConfig() { easeType = EaseType.BackIn }.scale(Vector3.zero);
	
	void Awake() {
		GameContext.GameStarting += OnGameStarting;
		GameContext.GameEnded += OnGameEnded;
	}
	
	void OnGameStarting() {
		foreach (string lId in GameContext.CurrentGameParameters.EnabledBoosters) {
			BoosterMetadata lMetadata = BoosterDatabase.GetBooster(lId);
			tk2dSprite lIcon = Instantiate(IconPrefab) as tk2dSprite;
			lIcon.spriteId = lIcon.collection.GetSpriteIdByName(lMetadata.IconSmallName);
			lIcon.transform.parent = transform;
			_activeIcons.Add(lId, lIcon);
		}
		
		// The icon at position n in dictionary enumeration order goes to n × Spacing, starting at
		// the tray origin.
		Vector2 lCurrentSpotting = Vector2.zero;
		foreach (KeyValuePair<string, tk2dSprite> lPair in _activeIcons) {
			lPair.Value.transform.localPosition = lCurrentSpotting;
			lCurrentSpotting += Spacing;
		}
	}
	
	void OnGameEnded() {
		// Every child is destroyed, including icons that HideIcon already removed from the
		// dictionary and only shrank.
		foreach (Transform lIconTransform in transform) {
			GameObject.Destroy(lIconTransform.gameObject);
		}
		_activeIcons.Clear();
	}
	
	public void HideIcon(string pBoosterId) {
		tk2dSprite lIconToRemove;
		if (_activeIcons.TryGetValue(pBoosterId, out lIconToRemove)) {
			// The hidden icon is only scaled to zero and stays a child until OnGameEnded.
			Go.to(lIconToRemove.transform, 0.3f, _hideIconTween);
			_activeIcons.Remove(pBoosterId);
		}
		
		Vector2 lCurrentSpotting = Vector2.zero;
		foreach (KeyValuePair<string, tk2dSprite> lPair in _activeIcons) {
			// The 0.3 s delay lets the shrink tween finish before the remaining icons move to
			// their new spots.
			Go.to(lPair.Value.transform, 0.3f, new TweenConfig() { delay = 0.3f }.localPosition(lCurrentSpotting));
			lCurrentSpotting += Spacing;
		}
	}
}
