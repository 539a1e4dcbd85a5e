using UnityEngine;
using EVDAFEN;

/// <summary>
/// A header and text row of a <see cref="FoldoutList"/>. It does not fold: its row is as high as
/// its header and its lines of text.
/// </summary>
public class InformationPanel : FoldoutListPanel
{
	public tk2dTextMesh HeaderObject;
	public tk2dTextMesh TextObject;

	/// <summary>
	/// Width the text is wrapped at; zero or less leaves it unwrapped.
	/// </summary>
	public float WordWrapWidth;

	/// <summary>
	/// Height of the header line.
	/// </summary>
	public float HeaderHeight = 0.8f;

	/// <summary>
	/// Height of one line of text.
	/// </summary>
	public float LineHeight = 0.5f;

	public string Header
	{
		set
		{
			HeaderObject.text = value;
			HeaderObject.Commit();
			HeaderObject.gameObject.SetActive(!string.IsNullOrEmpty(value));
			UpdateHeight();
		}
	}

	public string Text
	{
		set
		{
			TextObject.text = value;
			if (WordWrapWidth > 0f)
			{
				TextObject.WordWrap(WordWrapWidth);
			}
			else
			{
				TextObject.Commit();
			}
			TextObject.gameObject.SetActive(!string.IsNullOrEmpty(value));
			UpdateHeight();
		}
	}

	private void UpdateHeight()
	{
		float lHeight = 0f;
		if (HeaderObject.gameObject.activeSelf)
		{
			lHeight += HeaderHeight;
		}
		if (TextObject.gameObject.activeSelf)
		{
			lHeight += LineHeight * TextObject.text.Split('\n').Length;
		}
		ClosedHeight = OpenHeight = lHeight;
	}
}
