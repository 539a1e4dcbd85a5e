using System;
using System.Collections;
using UnityEngine;
using EVDAFEN;

/// <summary>
/// The player's figure in the active profile's outfit: the body (skin) plays the clips, with shirt,
/// pants and hat layered on it. <see cref="Rebuild"/> bakes the first frame of every clip (named
/// "&lt;clip&gt;_00", for example "huge_00") through <see cref="PlayerSkinManager"/>; the figure shows
/// the outfit its current frame was baked with, tinted by <see cref="Color"/>. Used by the player in
/// the round, the shop mannequin and the post-game figure. Its pivot is at the feet.
/// </summary>
public class PlayerBodySprite : MonoBehaviour
{
	public enum BodySpriteClipId
	{
		Walk,
		Huge
	}

	/// <summary>
	/// The body; it plays the clips, named like the clip ids in lower case ("walk", "huge").
	/// </summary>
	public tk2dAnimatedSprite Body;
	public tk2dBaseSprite Shirt;
	public tk2dBaseSprite Pants;
	public tk2dBaseSprite Hat;

	/// <summary>
	/// Gives the hat's sprite (its mannequin preview) for the outfit's hat id.
	/// </summary>
	public HatDatabase HatDatabase;

	/// <summary>
	/// Height of the figure.
	/// </summary>
	public float Height = 1.2f;

	private BodySpriteClipId _clip = BodySpriteClipId.Huge;
	private Color _tint = UnityEngine.Color.white;

	public float HalfHeight
	{
		get { return Height * 0.5f; }
	}

	/// <summary>
	/// Faces the figure the other way, by turning its x scale.
	/// </summary>
	public bool IsMirrored
	{
		set
		{
			Vector3 lScale = transform.localScale;
			lScale.x = Mathf.Abs(lScale.x) * (value ? -1f : 1f);
			transform.localScale = lScale;
		}
	}

	/// <summary>
	/// Tint over the whole figure (white shows it as it is).
	/// </summary>
	public Color Color
	{
		set
		{
			_tint = value;
			ShowFrame();
		}
	}

	/// <summary>
	/// Plays the clip unless it is already playing.
	/// </summary>
	public void Play(BodySpriteClipId pClip)
	{
		if (pClip == _clip && Body.isPlaying)
		{
			return;
		}
		ForcePlay(pClip);
	}

	/// <summary>
	/// Plays the clip from its start.
	/// </summary>
	public void ForcePlay(BodySpriteClipId pClip)
	{
		_clip = pClip;
		Body.Play(Body.GetClipIdByName(GetClipName(pClip)), 0f);
		ShowFrame();
	}

	/// <summary>
	/// Bakes the frames in the active profile's outfit, now or, with <paramref name="pUseCoRoutine"/>,
	/// on the next frame.
	/// </summary>
	public void Rebuild(bool pUseCoRoutine)
	{
		if (pUseCoRoutine && gameObject.activeInHierarchy)
		{
			StartCoroutine(RebuildNextFrame());
		}
		else
		{
			RebuildNow();
		}
	}

	private IEnumerator RebuildNextFrame()
	{
		yield return null;
		RebuildNow();
	}

	private void RebuildNow()
	{
		PlayerCustomizationSettings lSettings = PlayerProfileRegistry.Instance.ActiveProfile.GetCustomizationSettings();
		foreach (BodySpriteClipId lClip in Enum.GetValues(typeof(BodySpriteClipId)))
		{
			PlayerSkinManager.Instance.SwitchSingleFrame(GetFrameName(lClip), lSettings);
		}
		ShowFrame();
	}

	/// <summary>
	/// Shows the outfit the current clip's frame was baked with; an unbaked frame keeps what shows.
	/// </summary>
	private void ShowFrame()
	{
		PlayerCustomizationSettings lSettings = PlayerSkinManager.Instance.GetFrameSettings(GetFrameName(_clip));
		if (lSettings == null)
		{
			Body.color = _tint;
			Shirt.color = _tint;
			Pants.color = _tint;
			Hat.color = _tint;
			return;
		}

		BodySkinColorizer lColorizer = new BodySkinColorizer(lSettings.SkinColorIndex, lSettings.ShirtColorIndex, lSettings.PantsColorIndex);
		Body.color = Tint(lColorizer.SkinColor);
		Shirt.color = Tint(lColorizer.ShirtColor);
		Pants.color = Tint(lColorizer.PantsColor);
		Hat.color = _tint;

		HatDatabase.HatData lHat = HatDatabase != null ? HatDatabase.FindHat(lSettings.HatId) : null;
		if (lHat != null)
		{
			Hat.spriteId = Hat.GetSpriteIdByName(lHat.MannequinPreviewId);
		}
		Hat.gameObject.SetActive(lHat != null);
	}

	private Color Tint(Color pColor)
	{
		return new Color(pColor.r * _tint.r, pColor.g * _tint.g, pColor.b * _tint.b, pColor.a * _tint.a);
	}

	private static string GetClipName(BodySpriteClipId pClip)
	{
		return pClip.ToString().ToLowerInvariant();
	}

	private static string GetFrameName(BodySpriteClipId pClip)
	{
		return GetClipName(pClip) + "_00";
	}
}
