/*
 * Foldout panel for one shop entry. It shows a caption; either a sub-caption or a level gauge;
 * either a description or a lock box; either a coin cost or a real-money cost; an icon; and an
 * action button. Choices made while the panel is closed are kept in _actionIsHidden and
 * _isLockVisible. Start and OnOpened re-apply them, and Close hides the lock box again. Clicks
 * reach listeners through ActionButtonClicked.
 */
using EVDAFEN;
using UnityEngine;

public class ShopItemPanel : FoldoutListPanel {
	/// <summary>
	/// Widths passed to ScaleToFit for the caption and to ScaleToFitUniform for the button label.
	/// </summary>
	private const float MaximumLabelLength = 5.5f;
	private const float MaximumButtonLength = 2.0f;

	public enum Type {
		SubCaption,
		LevelMeter
	}

	public float WordWrapWidth;
	public float LockedWordWrapWidth;

	public tk2dTextMesh CaptionObject;
	public tk2dTextMesh SubCaptionObject;
	public tk2dTextMesh DescriptionObject;
    public tk2dTextMesh LockDescriptionObject;
	public tk2dTextMesh CoinCostObject;
	public tk2dTextMesh CurrencyCostObject;
	public tk2dTextMesh IconOverlayObject;
	public tk2dButton ActionButton;
	public LevelGauge LevelGauge;
	public tk2dBaseSprite IconObject;

	public tk2dBaseSprite EquippedIcon;
	public tk2dBaseSprite LockTextBox;
	/// <summary>
	/// Remembered so that opening the panel can show the lock box or the description to match.
	/// </summary>
	private bool _isLockVisible = false;
	private bool _actionIsHidden = false;

	public event System.Action<ShopItemPanel> ActionButtonClicked;

    protected void Awake()
    {
        base.Awake();

        // An empty overlay text deactivates the overlay object when the panel is created.
        this.IconOverlayText = string.Empty;
    }
	
	protected void Start() {	
		base.Start();
		if (ActionButton != null) {
			// The button is given the camera that renders this panel as its view camera.
			ActionButton.viewCamera = CameraUtility.GetFirstCameraFor(gameObject);
			if (_actionIsHidden) {
				ActionButton.gameObject.SetActive(false);
			}
		}
		// A lock asked for before Start is kept; the closed panel hides it until opened.
		SetLockVisibility(_isLockVisible);
	}

	public Vector2 GetOfferWallScreenPosition() {
		// The point returned is the button's left edge: its position minus half the collider's x
		// size.
		float buttonWidth = (ActionButton.collider as BoxCollider).size.x;
		Vector3 lCoords = ActionButton.viewCamera.WorldToScreenPoint(ActionButton.transform.position - new Vector3(buttonWidth/2.0f, 0, 0));
		// The y value is flipped to count from the top of the screen, so y 200 on a
		// 1080-pixel-high screen becomes 880.
		lCoords.y = Screen.height - lCoords.y;
		return new Vector2(lCoords.x, lCoords.y);
	}

	public Vector3 GetActionButtonPosition(){
		return ActionButton.transform.position;
	}
	
	public override void OnShow() {
		base.OnShow();
		// The equipped marker is hidden each time the panel is shown.
		IsEquipIconVisible = false;
	}
	
	public string Caption {
		get { return CaptionObject.text; }
		set {
			// The caption is upper-cased and scaled to fit 5.5 units.
			CaptionObject.text = value.ToUpper();
			CaptionObject.ScaleToFit(MaximumLabelLength);
			CaptionObject.Commit();
		}
	}
	
	public string SubCaption {
		get { return SubCaptionObject.text; }
		set { 
			SubCaptionObject.text = value;
			SubCaptionObject.Commit();
			// The sub-caption and the level gauge take each other's place; Level and MaxLevel do
			// the reverse.
			SubCaptionObject.gameObject.SetActive(true);
			LevelGauge.gameObject.SetActive(false);
		}
	}
	
	public string Description {
		get { return DescriptionObject.text; }
		set {
			DescriptionObject.text = value;
			// The description is word-wrapped when WordWrapWidth is positive; otherwise it is only
			// committed.
			if (WordWrapWidth > 0) {
				DescriptionObject.WordWrap(WordWrapWidth);
			} else {
				DescriptionObject.Commit();
			}
		}
	}
    
    public string LockDescription
    {
        get 
        { 
			return LockDescriptionObject.text; 
		}
		set 
		{
			LockDescriptionObject.text = value;
			if (LockedWordWrapWidth > 0) 
			{
				LockDescriptionObject.WordWrap(LockedWordWrapWidth);
			} 
			else 
			{
				LockDescriptionObject.Commit();
			}
		}
    }

	public string IconId {
		// The name is read from the current sprite id of the icon's collection.
		get { return IconObject.collection.spriteDefinitions[IconObject.spriteId].name; }
		set {
			IconObject.spriteId = IconObject.collection.GetSpriteIdByName(value);
		}
	}

	public void SetIcon(tk2dSpriteCollectionData pCollection, string pId){
		IconObject.SwitchCollectionAndSprite(pCollection, pCollection.GetSpriteIdByName(pId));
	}
	
	public string IconOverlayText {
		get { return IconOverlayObject.text; }
		set {
			// Null or empty hides the overlay and leaves its old text in place.
			if (string.IsNullOrEmpty(value)) {
				IconOverlayObject.gameObject.SetActive(false);
			} else {
				IconOverlayObject.text = value.ToUpper();
				IconOverlayObject.Commit();
				IconOverlayObject.gameObject.SetActive(true);
			}
		}
	}
	
	public string ActionButtonText {
		get { 
			// Reads the first text mesh under the button, including inactive ones.
			tk2dTextMesh[] buttonTexts = ActionButton.GetComponentsInChildren<tk2dTextMesh>(true);
			if (buttonTexts.Length > 0) {
				return buttonTexts[0].text;
			}
			return string.Empty;
		}
		set {
			// Setting a label clears the hidden flag, but the button is only reactivated while the
			// panel is open; a closed panel shows it when opened.
			if (IsOpen) {
				ActionButton.gameObject.SetActive(true);
			}
			_actionIsHidden = false;
			tk2dTextMesh[] buttonTexts = ActionButton.GetComponentsInChildren<tk2dTextMesh>(true);
			if (buttonTexts.Length > 0) {
				buttonTexts[0].text = value.ToUpper();
				buttonTexts[0].ScaleToFitUniform(MaximumButtonLength);
				buttonTexts[0].Commit();
			}
		}
	}
	
	public void HideActionButton() {
		ActionButton.gameObject.SetActive(false);
		_actionIsHidden = true;
	}

	public void SetLockVisibility(bool pVisible){

		_isLockVisible = pVisible;
		if (IsOpen) {
			// While the panel is closed, both the lock box and the description stay hidden; only
			// the flag is kept for OnOpened.
			LockTextBox.gameObject.SetActive(pVisible);
			DescriptionObject.gameObject.SetActive(!pVisible);
		}
		else {
			LockTextBox.gameObject.SetActive(false);
			DescriptionObject.gameObject.SetActive(false);
		}
	}
	
	public bool ActionButtonEnabled {
		set {
			if (value) {
				// Enabled and disabled differ only in sprites: all three button states switch to
				// green or to gray.
				ActionButton.buttonUpSprite = ActionButton.buttonDownSprite = ActionButton.buttonPressedSprite = "btn_small_green"; 
			} else {
				ActionButton.buttonUpSprite = ActionButton.buttonDownSprite = ActionButton.buttonPressedSprite = "btn_small_gray"; 
			}
			ActionButton.RecalculateStateSprites();
		}
	}
	
	public void SetCoinCost(int pCost) {
		CoinCostObject.text = TextUtility.FormatInteger(pCost);
		CoinCostObject.Commit();
		CoinCostObject.gameObject.SetActive(true);
		CurrencyCostObject.gameObject.SetActive(false);
	}
	
	public void SetRealCurrencyCost(string pCost, string pCurrencySymbol) {
		CurrencyCostObject.text = FormatRealCurrencyCost(pCost, pCurrencySymbol);
		CurrencyCostObject.Commit();
		CurrencyCostObject.gameObject.SetActive(true);
		CoinCostObject.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Symbols in the list are prefixed, so "$" and "4.99" give "$4.99"; other symbols follow in
	/// upper case, with a space when longer than one character, so "kr" gives "4.99 KR".
	/// </summary>
	public static string FormatRealCurrencyCost(string pCost, string pCurrencySymbol) {
		string lCost = pCost;
		switch (pCurrencySymbol) {
		case "$":
		case "￥":
		case "€":
		case "¥":
			lCost = pCurrencySymbol + lCost;
			break;
		default:
			if (pCurrencySymbol.Length > 1) {
				lCost = lCost + " " + pCurrencySymbol.ToUpper();
			} else {
				lCost = lCost + pCurrencySymbol.ToUpper();
			}
			break;
		}
		return lCost;
	}

	public void HideCost() {
		CoinCostObject.gameObject.SetActive(false);
		CurrencyCostObject.gameObject.SetActive(false);
	}

	public int Level {
		get { return LevelGauge.Value; }
		set { 
			LevelGauge.Value = value;
			SubCaptionObject.gameObject.SetActive(false);
			LevelGauge.gameObject.SetActive(true);
		}
	}
	
	public int MaxLevel {
		get { return LevelGauge.MaxValue; }
		set {
			LevelGauge.MaxValue = value;
			SubCaptionObject.gameObject.SetActive(false);
			LevelGauge.gameObject.SetActive(true);
		} 
	}
	
	public bool IsEquipIconVisible {
		// Visibility is toggled on the renderer, so the icon's object stays active.
		get { return EquippedIcon.renderer.enabled; }
		set { EquippedIcon.renderer.enabled = value; }
	}
	
	protected void OnActionButtonClicked() {
		if (ActionButtonClicked != null) {
			ActionButtonClicked(this);
		}
	}
	
	protected override void OnOpened() {
		base.OnOpened();
		// After base.OnOpened, a hidden action button is deactivated again, and the lock box or
		// the description is shown according to the kept flag.
		if (_actionIsHidden) {
			ActionButton.gameObject.SetActive(false);
		}
		LockTextBox.gameObject.SetActive(_isLockVisible);
		DescriptionObject.gameObject.SetActive(!_isLockVisible);

	}
	
	public override void Close() {
		base.Close();
		// Closing hides only the lock box; the flag is kept for the next opening.
		LockTextBox.gameObject.SetActive(false);
	}
}
