using UnityEngine;

/*
 * This little script makes sure we're not getting too small textures
 * that would become too noisy.
 */
public class QualitySetter : MonoBehaviour
{
	private int _lastLimit=-1;

	public Material[] FontMaterials;
	public int MaxLimit=2;
	public int MaxScreenHeight=1536;

	/*
	 * Make this object persistent.
	 */
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		CheckQuality();
	}

	/*
	 * Call the update method.
	 */
	private void Update()
	{
		CheckQuality();
	}

	/*
	 * Checks the quality of the game and changes the texture limit if necessary.
	 * Never more than MaxLimit.
	 */
	private void CheckQuality()
	{
		// Halves texture size as the screen gets shorter. At a height of 768, 1536/768 gives 2,
		// minus 1 gives a limit of 1.
		var standardLimit=Mathf.RoundToInt((float)MaxScreenHeight / (float)Screen.height)-1;
		var usedLimit=Mathf.Min(MaxLimit,standardLimit);
		if (_lastLimit!=usedLimit)
		{
			QualitySettings.masterTextureLimit=usedLimit;
			_lastLimit=usedLimit;
		}

		// Change mipmaps bias
		foreach(var mat in FontMaterials)
			(mat.mainTexture as Texture2D).mipMapBias=-1;
	}
}
