// Stand-in for 2D Toolkit's tk2dFontData: a font as a blank placeholder (its name is the object's name),
// with the character tables the code measures text with (empty unless the host fills them) and no kerning.
using System.Collections.Generic;
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
	public bool useDictionary;
	public Dictionary<int, tk2dFontChar> charDict = new Dictionary<int, tk2dFontChar>();
	public tk2dFontChar[] chars = new tk2dFontChar[0];
	public Material material;

	public float GetKerning(int first, int second)
	{
		return 0f;
	}
}
