/*
 * Tags a background component with its kind and a source Transform.
 */
using UnityEngine;

public class BackgroundPiece : MonoBehaviour
{
	public BackgroundPiece.BackgroundType Type;
	public Transform OriginalPrefab;

	public enum BackgroundType
	{
		Normal,
		TransitionUpwards,
		TransitionDownwards,
		TwoPiece
	}
}
