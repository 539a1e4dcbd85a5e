// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: a sprite collection as a blank placeholder that only
// knows its sprites' names. The host makes one by adding the component and filling spriteDefinitions.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	/// <summary>
	/// The index of the sprite with that name. A missing name gives 0, the first sprite: the callers
	/// assign the result straight to spriteId and index spriteDefinitions with it.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
			{
				return i;
			}
		}
		return 0;
	}
}
