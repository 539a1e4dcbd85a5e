/*
 * Shows one stunt's name, remaining count, icon and "new" marker, and drives its TransformBistate
 * tween. After each tween in, the out position is mirrored to the opposite side of the in
 * position, so the item leaves the other way. After a tween out, the original out position is
 * restored and the item snaps out. A null stunt hides the item and parks it in manual control.
 */
using UnityEngine;
using EVDAFEN;

public class StuntListItem : MonoBehaviour
{
	public tk2dTextMesh Text;
	public tk2dTextMesh NewText;
	public tk2dSprite Icon;
	public float WordWrapWidth = 9;
    public ParticleSystem NewSparkle;

    private TransformBistate _tween;
    private Vector3 _originalTweenOutPosition;
    private Vector3 _mirroredTweenOutPosition;
    private Stunt _stunt;
	private bool _originalTweenIsManual;
	
	void Awake()
	{
	 	_originalTweenOutPosition = Tween.OutState.Position;		
		// With the in position at (0,0) and the out position at (10,0), the mirrored out position
		// is (-10,0).
		var offset = Tween.OutState.Position - Tween.InState.Position;
		_mirroredTweenOutPosition = Tween.InState.Position - offset;
		
		_originalTweenIsManual = Tween.ManualControl;
	}
	
	public Stunt Stunt
	{
		get 
		{
			return _stunt; 
		}
		set
		{
			SetStunt(value);
		}
	}
	
	public TransformBistate Tween
	{
		get
		{
			if(_tween == null)
			{
				_tween = GetComponent<TransformBistate>();
			}
			return _tween;
		}
	}
	
	/// <summary>
	/// Returns 0 and does nothing without a stunt; otherwise it returns the tween time, and the
	/// mirrored out position is applied by Invoke once that time has passed.
	/// </summary>
	public float TweenIn()
	{
		if(_stunt == null)
		{
			return 0f;
		}
		
		var tweenIn = Tween.TweenIn();
		Invoke("SetOutPosition", tweenIn);

		return tweenIn;
	}
	
	public float TweenOut()
	{
		if(_stunt == null)
		{
			return 0f;
		}
		
		// The original out position is restored and snapped only after the out tween has had its
		// full time.
		var tweenOut = Tween.TweenOut();		
		Invoke("SetOriginalOutPosition", tweenOut);
		
		return tweenOut;
	}
	
	private void SetOutPosition()
	{
		Tween.OutState.Position = _mirroredTweenOutPosition;
		Tween.ApplyChanges();
	}
	
	private void SetOriginalOutPosition()
	{
		Tween.OutState.Position = _originalTweenOutPosition;
		Tween.ApplyChanges();
		Tween.SnapOut();
	}

    public void SpawnNewSparkles() {
        if (IsNewTextVisible && NewSparkle != null) {
            NewSparkle.Play();
        }
    }

	public bool IsNewTextVisible
	{
		get
		{
			if(NewText != null)
			{
				return NewText.gameObject.activeInHierarchy;
			}
			return false;
		}
		set
		{
			if(NewText != null)
			{
				NewText.gameObject.SetActive(value);
			}
		}
	}	
 	
	public void SetStunt(Stunt pStunt)
	{
		_stunt = pStunt;	
		// A null stunt deactivates the object, takes over manual control and snaps it out; a later
		// non-null stunt restores the control mode recorded in Awake.
		if(_stunt == null)
		{
			gameObject.SetActive(false);
			Tween.ManualControl = true;
			Tween.SnapOut();
			return;
		}
		
		gameObject.SetActive(true);
		Tween.ManualControl = _originalTweenIsManual;
		
		var lang = EVDAFEN.LanguageManager.Instance;
		string text = string.Empty;
		// Falls back to the raw Id when no name string is set.
		if(string.IsNullOrEmpty(_stunt.NameStringId) == false)
		{
			text = lang.GetText(_stunt.NameStringId);
		}
		else
		{
			text = _stunt.Id;
		}
		
		// The "left to go" text is appended only for incomplete stunts with more than 0 remaining.
		if(_stunt.IsCompleted == false && _stunt.Remaining > 0)
		{
			text += lang.GetText("st_g_lefttogo", _stunt.Remaining);
		}
		
		Text.text = text.ToUpper();
		Text.WordWrap(WordWrapWidth);
		Text.Commit();
		
		Icon.spriteId = Icon.GetSpriteIdByName(_stunt.IconId);
		
		IsNewTextVisible = _stunt.IsNew;
	}
}
