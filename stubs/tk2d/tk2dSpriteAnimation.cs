// Stand-in for 2D Toolkit's tk2dSpriteAnimation: the component that holds a set of animation clips.
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}
