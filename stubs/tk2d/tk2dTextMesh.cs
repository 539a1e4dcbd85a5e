// Stand-in for 2D Toolkit's tk2dTextMesh: a text label that keeps its text (what the screen would show),
// font, colours, scale, anchor and spacing, and measures text with a plain fixed-advance rule. Nothing is drawn;
// like the toolkit's, it comes with the MeshRenderer it would draw through.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField]
	private string _text = string.Empty;

	public tk2dFontData font;
	public Color color = Color.white;
	public Color color2 = Color.white;
	public Vector3 scale = Vector3.one;
	public TextAnchor anchor = TextAnchor.LowerLeft;
	public float Spacing;

	public string text
	{
		get
		{
			return _text;
		}
		set
		{
			_text = value;
			committed = false;
		}
	}

	/// <summary>True once Commit has run since the text last changed.</summary>
	public bool committed { get; private set; }

	/// <summary>The width of the widest line of the current text.</summary>
	public float TextLineWidth
	{
		get
		{
			return GetMeshDimensionsForString(_text).x;
		}
	}

	public void Commit()
	{
		committed = true;
	}

	/// <summary>
	/// Each character advances by the font's advance for it (1 unit when the font has none) plus Spacing;
	/// lines are split on '\n' and are 1 unit high. Both are multiplied by scale.
	/// </summary>
	public Vector2 GetMeshDimensionsForString(string str)
	{
		string[] lines = (str ?? string.Empty).Split('\n');
		float width = 0f;
		foreach (string line in lines)
		{
			float lineWidth = 0f;
			foreach (char c in line)
			{
				lineWidth += GetAdvance(c) + Spacing;
			}
			if (lineWidth > width)
			{
				width = lineWidth;
			}
		}
		return new Vector2(width * scale.x, lines.Length * scale.y);
	}

	private float GetAdvance(char c)
	{
		tk2dFontChar charInfo = null;
		if (font != null)
		{
			if (font.useDictionary)
			{
				if (font.charDict != null)
				{
					font.charDict.TryGetValue(c, out charInfo);
				}
			}
			else if (font.chars != null && c < font.chars.Length)
			{
				charInfo = font.chars[c];
			}
		}
		return charInfo != null ? charInfo.advance : 1f;
	}
}
