using UnityEngine;

/// <summary>
/// The colours of the player's body for one choice of skin, shirt and pants colour indices, and
/// copies of the body textures made in those colours. An index past the end of a palette wraps
/// around; a negative one takes the first colour. Each palette starts with the shop's colours in
/// their order: skins light and dark, shirts white, red and blue, pants blue and black.
/// </summary>
public class BodySkinColorizer
{
	private static readonly Color[] SkinColors =
	{
		new Color(1.00f, 0.86f, 0.73f, 1f),
		new Color(0.36f, 0.24f, 0.16f, 1f),
		new Color(0.94f, 0.76f, 0.60f, 1f),
		new Color(0.80f, 0.60f, 0.42f, 1f),
		new Color(0.58f, 0.40f, 0.26f, 1f)
	};

	private static readonly Color[] ShirtColors =
	{
		new Color(0.95f, 0.95f, 0.95f, 1f),
		new Color(0.85f, 0.15f, 0.15f, 1f),
		new Color(0.15f, 0.35f, 0.85f, 1f),
		new Color(0.20f, 0.70f, 0.25f, 1f),
		new Color(0.95f, 0.80f, 0.15f, 1f),
		new Color(0.55f, 0.25f, 0.75f, 1f),
		new Color(0.95f, 0.50f, 0.10f, 1f),
		new Color(0.15f, 0.15f, 0.15f, 1f)
	};

	private static readonly Color[] PantsColors =
	{
		new Color(0.20f, 0.25f, 0.55f, 1f),
		new Color(0.15f, 0.15f, 0.15f, 1f),
		new Color(0.45f, 0.30f, 0.20f, 1f),
		new Color(0.55f, 0.55f, 0.55f, 1f),
		new Color(0.20f, 0.45f, 0.25f, 1f),
		new Color(0.85f, 0.15f, 0.15f, 1f)
	};

	private readonly int _skinColorIndex;
	private readonly int _shirtColorIndex;
	private readonly int _pantsColorIndex;

	public BodySkinColorizer(int pSkinColorIndex, int pShirtColorIndex, int pPantsColorIndex)
	{
		_skinColorIndex = pSkinColorIndex;
		_shirtColorIndex = pShirtColorIndex;
		_pantsColorIndex = pPantsColorIndex;
	}

	public Color SkinColor
	{
		get { return Pick(SkinColors, _skinColorIndex); }
	}

	public Color ShirtColor
	{
		get { return Pick(ShirtColors, _shirtColorIndex); }
	}

	public Color PantsColor
	{
		get { return Pick(PantsColors, _pantsColorIndex); }
	}

	/// <summary>
	/// A copy of the body's base (skin) texture in this skin colour; null for no texture.
	/// </summary>
	public Texture2D ColorizeBase(Texture2D pTexture)
	{
		return Copy(pTexture, "_skin" + _skinColorIndex);
	}

	/// <summary>
	/// A copy of the body's overlay (clothes) texture in these shirt and pants colours; null for no
	/// texture.
	/// </summary>
	public Texture2D ColorizeOverlay(Texture2D pTexture)
	{
		return Copy(pTexture, "_shirt" + _shirtColorIndex + "_pants" + _pantsColorIndex);
	}

	private static Texture2D Copy(Texture2D pTexture, string pSuffix)
	{
		if (pTexture == null)
		{
			return null;
		}
		Texture2D lCopy = Object.Instantiate(pTexture) as Texture2D;
		lCopy.name = pTexture.name + pSuffix;
		return lCopy;
	}

	private static Color Pick(Color[] pPalette, int pIndex)
	{
		return pPalette[pIndex < 0 ? 0 : pIndex % pPalette.Length];
	}
}
