// Stand-in for 2D Toolkit's tk2dSpriteAnimationFrame: one frame of a clip, naming the sprite it shows.
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;

	public void CopyFrom(tk2dSpriteAnimationFrame source)
	{
		spriteCollection = source.spriteCollection;
		spriteId = source.spriteId;
	}
}
