// Stand-in for 2D Toolkit's tk2dSlicedSprite: a nine-sliced sprite; the code uses only what tk2dBaseSprite keeps.
public class tk2dSlicedSprite : tk2dBaseSprite
{
}
