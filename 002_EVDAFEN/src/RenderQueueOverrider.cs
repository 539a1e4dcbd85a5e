using UnityEngine;

/// <summary>
/// Renderqueue overrider that can be set on any object and it calls the material to automatically change the render queue.
/// This is now a headache to do since Unity3.5 refuses to work with only the material replacing.
/// Caution: OnWillRenderObject won't work since Unity3.5.3 because it allows commands.
/// </summary>
public class RenderQueueOverrider : MonoBehaviour
{
	public enum SpecialRenderQueue
	{
		PlayerBody=0,
		PlayerBodyStatic=1,
		PlayerHat=2,
		PlayerOverlay=3,
		InFrontOfPlayer=4,
		BehindPlayer=5,
		BehindFloors=6
	}

	public SpecialRenderQueue TargetQueue;
	public bool UseSharedMaterial=false;
	protected int _targetNumber;

	protected void Start()
	{
		switch(TargetQueue)
		{
		case SpecialRenderQueue.PlayerBody:
			// Values just above 3000, the usual Transparent queue, control how these layers sort
			// relative to each other.
			_targetNumber=3031;
			break;
		case SpecialRenderQueue.PlayerBodyStatic:
			_targetNumber=3032;
			break;
		case SpecialRenderQueue.PlayerHat:
			_targetNumber=3033;
			break;
		case SpecialRenderQueue.PlayerOverlay:
			_targetNumber=3034;
			break;
		case SpecialRenderQueue.InFrontOfPlayer:
			_targetNumber=3044;	// Overlay is at 3035, 3043 is cursor FX
			break;
		case SpecialRenderQueue.BehindPlayer:
			_targetNumber=3021;
			break;
		case SpecialRenderQueue.BehindFloors:
			// Just below 2500, so it draws before the rest of the transparent range.
			_targetNumber=2490;
			break;
		}
	}
	protected void LateUpdate()
	{
	// Re-applied every frame, so any renderQueue changes made elsewhere are overwritten.
	if (_targetNumber>0 && renderer!=null)
	{
		if (UseSharedMaterial && renderer.sharedMaterial!=null)
		{
			renderer.sharedMaterial.renderQueue=_targetNumber;
		}
		else if (!UseSharedMaterial && renderer.material!=null)
		{
			// renderer.material creates a per-renderer copy, so this path affects only this
			// object.
			renderer.material.renderQueue=_targetNumber;
		}
	}
}

}
