/*
 * Animates a tk2d text as a cycling row of dots, advancing once every Interval seconds of real
 * time.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class LoadingDots : MonoBehaviour {
	public float Interval;
	public int DotCount;

	protected float lastDotChange;
	protected int currentDotCount;
	protected tk2dTextMesh textMesh;


	// Use this for initialization
	void Start () {
		lastDotChange = Time.realtimeSinceStartup;
		currentDotCount = 0;
		textMesh = GetComponent<tk2dTextMesh>();
	}
	
	void UpdateText()
	{
		textMesh.text = Repeat(" .", currentDotCount + 1);
		textMesh.Commit();
	}

	/// <summary>
	/// Joins repeatCount+1 null strings with value as the separator. Nulls join as empty, so this
	/// yields value repeated repeatCount times; Repeat(" .", 3) gives " . . .".
	/// </summary>
	public string Repeat(string value, int repeatCount)
	{	
		return string.Join(value, new string[repeatCount+1]);
	}

	// Update is called once per frame
	void Update () {
		if (Time.realtimeSinceStartup > lastDotChange + Interval)
		{
			lastDotChange = Time.realtimeSinceStartup;
			// Cycles from 0 to DotCount-1, so with DotCount 3 the text shows one, two, then three
			// dots and starts again. A DotCount of zero throws DivideByZeroException.
			currentDotCount = ++currentDotCount % DotCount;
			UpdateText();
		}
	}
}
