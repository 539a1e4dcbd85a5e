/*
 * Shows the active profile's coin balance plus CoinCountOffset on this object's tk2dTextMesh,
 * polling for changes every frame. With GradualTick, a change starts a timescale-independent
 * tweener that counts from the previous number to the new one; without it, the text jumps straight
 * to the new number. Text colours come from the positive or negative gradient according to the
 * sign of the shown value.
 */
using UnityEngine;
using EVDAFEN;

public class InventoryCoinCounter : MonoBehaviour {
	public int CoinCountOffset;
	
	public Color[] PositiveColorGradient;
	public Color[] NegativeColorGradient;
	public bool GradualTick;
	
	private tk2dTextMesh _text;
	/// <summary>
	/// -1 makes the first check see a change; with GradualTick the first count starts from -1.
	/// </summary>
	private int _lastSeenCount = -1;
	private ScalarTweener _countTweener = new ScalarTweener() { TimescaleIndependent = true };
	
	protected void Awake() {
		_text = GetComponent<tk2dTextMesh>();
	}
	
	protected void Start() {
		UpdateText();
	}
	
	protected void Update() {
		// UpdateText may start a tween first, so a tween started this frame already drives the
		// text.
		UpdateText();
		if (_countTweener.IsRunning) {
			_countTweener.Update();
			UpdateTextTo(_countTweener.Value);
		}
	}
	
	public void UpdateInstantly() {
		_lastSeenCount = TargetNumber;
		UpdateTextTo(TargetNumber);
		_countTweener.Stop();
	}
	
	protected void UpdateTextTo(float pValue) {
		_text.text = TextUtility.FormatInteger((int) pValue);
		
		// The colours change only when both gradients have exactly two entries; otherwise the
		// existing colours stay.
		if (PositiveColorGradient.Length == 2 && NegativeColorGradient.Length == 2) {
			if (pValue >= 0) {
				_text.color = PositiveColorGradient[0];
				_text.color2 = PositiveColorGradient[1];
			} else {
				_text.color = NegativeColorGradient[0];
				_text.color2 = NegativeColorGradient[1];
			}
		}
		_text.Commit();
	}
	
	protected void UpdateText() {
		if (_lastSeenCount != TargetNumber) {
			if (GradualTick) {
				// The target is recorded at once so the tween is not restarted every frame; 2/8
				// gives a duration argument of 0.25.
				_countTweener.Start(_lastSeenCount, TargetNumber, 2.0f/8.0f);
				_lastSeenCount = TargetNumber;
			} else {
				UpdateInstantly();
			}
		}
	}
	
	protected int TargetNumber {
		get { 
			return PlayerProfileRegistry.Instance.ActiveProfile.CoinBalance + CoinCountOffset;
		}
	}
}
