/*
 * Slides a sign with translated, upper-cased text up from below its start position, holds it, then
 * slides it out upward whenever Show is called; one paused GoKit flow, built in Awake, is
 * restarted for each showing.
 */
using UnityEngine;
using EVDAFEN;

public class WarningSign : MonoBehaviour
{
	public tk2dSprite Sprite;
	public tk2dTextMesh Text;

	private Vector3 _startPosition;
	private AbstractTween _tween;
	private string _preparedId;

	protected void Awake()
	{
		_startPosition = transform.localPosition;
		TweenConfig inConfig = new TweenConfig() { easeType = EaseType.QuadOut }
			.localPosition(_startPosition, false);
		TweenConfig outConfig = new TweenConfig() { easeType = EaseType.QuadIn }
			.localPosition(new Vector3(_startPosition.x, 16f, _startPosition.z), false);

		// Rises over 0.3 s, stays until 1.8 s, then leaves over 0.3 s; autoRemoveOnComplete false
		// keeps the flow for later restarts.
		TweenFlow flow = new TweenFlow()
			.insert(0f, new Tween(transform, 0.3f, inConfig, null));
		_tween = flow.insert(1.8f, new Tween(transform, 0.3f, outConfig, null));
		_tween.autoRemoveOnComplete = false;
		Go.addTween(_tween);

		_tween.pause();

		SnapOut();
	}

	protected void SnapOut()
	{
		transform.localPosition = new Vector3(_startPosition.x, -16f, _startPosition.z);
	}

	public void Prepare(string pStringId)
	{
		_preparedId = pStringId;
		Text.text = LanguageManager.Instance.GetText(pStringId).ToUpper();
		Text.Commit();
	}

	public void Show()
	{
		SnapOut();
		_tween.restart(true);
	}

	public void Show(string pStringId)
	{
		// The same id as last prepared skips reloading the text.
		if (_preparedId != pStringId)
			Prepare(pStringId);

		Show();
	}
}
