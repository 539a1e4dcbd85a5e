// Stand-in for 2D Toolkit's tk2dAnimatedSprite: plays a clip of its tk2dSpriteAnimation on the frame loop,
// moving spriteId (and the collection, when a frame names one) to the current frame's sprite.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public tk2dSpriteAnimation anim;
	/// <summary>The clip that Play() starts.</summary>
	public int clipId;
	public float animationSpeed = 1f;

	private float _clipTime;

	/// <summary>True from Play until Pause, Stop or the end of a clip that plays once.</summary>
	public bool isPlaying { get; private set; }

	/// <summary>The clip last started by Play; -1 after Stop or before any Play.</summary>
	public int playingClipId { get; private set; } = -1;

	public int GetClipIdByName(string name)
	{
		if (anim != null)
		{
			for (int i = 0; i < anim.clips.Length; i++)
			{
				if (anim.clips[i] != null && anim.clips[i].name == name)
				{
					return i;
				}
			}
		}
		return -1;
	}

	public void Play()
	{
		Play(clipId, 0f);
	}

	public void Play(int id, float clipStartTime)
	{
		playingClipId = id;
		_clipTime = clipStartTime;
		isPlaying = GetClip(id) != null;
		ShowFrame();
	}

	public void Pause()
	{
		isPlaying = false;
	}

	public void Stop()
	{
		isPlaying = false;
		playingClipId = -1;
	}

	private void Update()
	{
		if (isPlaying)
		{
			_clipTime += Time.deltaTime * animationSpeed;
			ShowFrame();
		}
	}

	private tk2dSpriteAnimationClip GetClip(int id)
	{
		if (anim == null || id < 0 || id >= anim.clips.Length)
		{
			return null;
		}
		tk2dSpriteAnimationClip clip = anim.clips[id];
		return clip != null && clip.frames.Length > 0 ? clip : null;
	}

	private void ShowFrame()
	{
		tk2dSpriteAnimationClip clip = GetClip(playingClipId);
		if (clip == null)
		{
			return;
		}

		int count = clip.frames.Length;
		int frame = clip.fps > 0f ? (int)System.Math.Floor(_clipTime * clip.fps) : 0;
		if (frame < 0)
		{
			frame = 0;
		}
		switch (clip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.Loop:
				frame %= count;
				break;
			case tk2dSpriteAnimationClip.WrapMode.LoopSection:
				int loopStart = System.Math.Clamp(clip.loopStart, 0, count - 1);
				if (frame >= loopStart)
				{
					frame = loopStart + (frame - loopStart) % (count - loopStart);
				}
				break;
			case tk2dSpriteAnimationClip.WrapMode.Once:
				if (frame >= count)
				{
					frame = count - 1;
					isPlaying = false;
				}
				break;
			case tk2dSpriteAnimationClip.WrapMode.Single:
				frame = 0;
				break;
		}

		tk2dSpriteAnimationFrame current = clip.frames[frame];
		if (current != null)
		{
			if (current.spriteCollection != null)
			{
				collection = current.spriteCollection;
			}
			spriteId = current.spriteId;
		}
	}
}
