using UnityEngine;
using EVDAFEN;

/// <summary>
/// A simple "sun" object. Super simple sprite that rotates with the mesh and can be made to fade.
/// </summary>
public class SimpleSun : MonoBehaviour
{
	public float RotationSpeed;

	private float _alpha=1.0f;
	private ScalarTweener _alphaTweener=new ScalarTweener();

	private void Update()
	{
		// Alpha tweener
		if (_alphaTweener.IsRunning)
		{
			_alphaTweener.Update();
			OnUpdateSunAlpha(_alphaTweener.Value);
		}
		// The negative sign makes positive speeds turn clockwise when viewed along forward.
		if (RotationSpeed!=0) transform.Rotate(transform.forward,-RotationSpeed*Time.deltaTime);
	}

	private void OnUpdateSunAlpha(float pValue)
	{
		// The enabled flag follows the new alpha.
		renderer.enabled=pValue>0.05f;
		// renderer.material clones the material for this renderer, and RGB is always forced to
		// white.
		renderer.material.color=new Color(1,1,1,pValue);
		_alpha=pValue;
	}

	#region Public methods
	/// <summary>
	/// Fades the sun out.
	/// </summary>
	/// <param name="pTime">Time.</param>
	public void FadeOut(float pTime)
	{
		if (pTime>0)
		{
			// The fade starts from the current alpha, so stopping one fade partway and reversing
			// it does not jump.
			_alphaTweener.Start(_alpha,0.0f,pTime);
		}
		else
		{
			_alphaTweener.Stop();
			OnUpdateSunAlpha(0.0f);
		}
	}

	/// <summary>
	/// Fades the sun back on.
	/// </summary>
	/// <param name="pTime">Time to take.</param>
	/// <param name="pDelay">Delay to wait before start.</param>
	public void FadeIn(float pTime,float pDelay=0)
	{
		if (pTime>0f)
		{
			_alphaTweener.Start(_alpha,1f,pDelay,pTime);
		}
		else
		{	
			_alphaTweener.Stop();
			OnUpdateSunAlpha(1f);
		}
	}

	#endregion
}
