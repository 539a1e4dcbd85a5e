/*
 * Recolors the mannequin's body and overlay sprites from the active profile's skin, shirt and
 * pants colors, and sets the hat sprite to the equipped hat's preview. Awake caches the
 * shared-material textures, so each Regenerate colors those originals rather than an already
 * colored copy.
 */
using UnityEngine;
using EVDAFEN;

public class PlayerMannequin : MonoBehaviour
{
	public tk2dSprite Body;
	public tk2dSprite Overlay;
	public tk2dSprite Hat;
	public HatDatabase HatDatabase;

	protected Texture2D _baseBodyTexture;
	protected Texture2D _baseOverlayTexture;

	protected Texture2D _lastGeneratedBodyTexture;
	protected Texture2D _lastGeneratedOverlayTexture;

	protected void Awake()
	{
		_baseBodyTexture = Body.renderer.sharedMaterial.mainTexture as Texture2D;
		_baseOverlayTexture = Overlay.renderer.sharedMaterial.mainTexture as Texture2D;
	}

	protected void Start()
	{
		Regenerate();
	}

	public void Regenerate()
	{
		RegenerateBody();

		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		HatDatabase.HatData hatData = HatDatabase.FindHat(profile.EquippedHat);

		// If the equipped hat is not found in the database, the hat sprite keeps whatever it
		// showed before.
		if(hatData != null)
			Hat.spriteId = Hat.collection.GetSpriteIdByName(hatData.MannequinPreviewId);
	}

	protected void RegenerateBody()
	{
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		BodySkinColorizer colorizer = new BodySkinColorizer(profile.EquippedSkinColorIndex, profile.EquippedShirtColorIndex, profile.EquippedPantsColorIndex);

		// The pair assigned by the previous call is destroyed before new ones replace it, so
		// repeated calls keep only one generated pair alive.
		if (_lastGeneratedBodyTexture != null)
			GameObject.Destroy(_lastGeneratedBodyTexture);

		if (_lastGeneratedOverlayTexture != null)
			GameObject.Destroy(_lastGeneratedOverlayTexture);

		_lastGeneratedBodyTexture = colorizer.ColorizeBase(_baseBodyTexture);
		_lastGeneratedOverlayTexture = colorizer.ColorizeOverlay(_baseOverlayTexture);

		Body.renderer.material.mainTexture = _lastGeneratedBodyTexture;
		Overlay.renderer.material.mainTexture = _lastGeneratedOverlayTexture;
	}
}
