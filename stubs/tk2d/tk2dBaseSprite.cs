// Stand-in for 2D Toolkit's tk2dBaseSprite: a sprite keeps its collection, its sprite id (the name is
// collection.spriteDefinitions[spriteId].name), its colour and its scale. Nothing is drawn; like the
// toolkit's, it comes with the MeshRenderer it would draw through.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public int GetSpriteIdByName(string name)
	{
		return collection != null ? collection.GetSpriteIdByName(name) : 0;
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
	}
}
