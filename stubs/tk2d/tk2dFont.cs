// Stand-in for 2D Toolkit's tk2dFont: the font asset that points at its tk2dFontData.
using UnityEngine;

public class tk2dFont : MonoBehaviour
{
	public tk2dFontData data;
}
