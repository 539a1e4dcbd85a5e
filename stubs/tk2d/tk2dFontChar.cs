// Stand-in for 2D Toolkit's tk2dFontChar: one character of a font; only its advance (width) is kept.
public class tk2dFontChar
{
	public float advance;
}
