// Stand-in for 2D Toolkit's tk2dSpriteDefinition: one named sprite of a sprite collection. Art is not kept,
// only the name the code looks sprites up by.
public class tk2dSpriteDefinition
{
	public string name;
}
