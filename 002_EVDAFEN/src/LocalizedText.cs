/*
 * At Start, uses the text mesh's current text as a lookup key and replaces it with the
 * translation, optionally upper-cased. The result is then fitted to WordWrapWidth by wrapping or
 * scaling. In the editor, a gizmo draws a box of that width.
 */
using UnityEngine;
using System;
using EVDAFEN;

public class LocalizedText : MonoBehaviour {
	
	public enum WidthBehavior {
		WordWrap,
		Scale,
	}
	
	public bool ForceUppercase;
	public float WordWrapWidth;
	public WidthBehavior WidthExceededBehavior;
	
	protected void Start () {
		tk2dTextMesh lText = GetComponent<tk2dTextMesh>();
		string lTranslated;
		// If there is no text mesh or no translation, the text is left unchanged and not
		// committed.
		if (lText != null && LanguageManager.Instance.TryGetText(lText.text, out lTranslated)) {
			if (ForceUppercase) {
				lText.text = lTranslated.ToUpper();
			} else {
				lText.text = lTranslated;
			}
			// A width of 0 or less turns fitting off.
			if (WordWrapWidth > 0) {
				if (WidthExceededBehavior == WidthBehavior.WordWrap) {
					lText.WordWrap(WordWrapWidth);
				} else if (WidthExceededBehavior == WidthBehavior.Scale) {
					lText.ScaleToFit(WordWrapWidth);
				}
			}
			lText.Commit();
		}
	}

	private void OnDrawGizmos() {
		tk2dTextMesh lMesh = GetComponent<tk2dTextMesh>();
		if (lMesh != null && WordWrapWidth > 0) {
			Gizmos.color = Color.red;
			
			Vector3 lPoint = transform.position;
			// The gizmo box is centred on the object; for a left anchor it is shifted right by
			// half the width, so a width of 4 moves it by 2 and the box starts at the anchor.
			if (lMesh.anchor == TextAnchor.UpperLeft || lMesh.anchor == TextAnchor.MiddleLeft || lMesh.anchor == TextAnchor.LowerLeft) {
				lPoint.x += WordWrapWidth/2f;
			}
			if (lMesh.anchor == TextAnchor.UpperRight || lMesh.anchor == TextAnchor.MiddleRight || lMesh.anchor == TextAnchor.LowerRight) {
				lPoint.x -= WordWrapWidth/2f;
			}
			
			Gizmos.DrawWireCube(lPoint, new Vector3(WordWrapWidth, 1, 1)); 
		}
	}
}
