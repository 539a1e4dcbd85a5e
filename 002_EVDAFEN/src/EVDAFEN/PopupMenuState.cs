/*
 * Shows a modal popup. PopupMenuParameters carries the message, one or two button labels, an
 * optional icon and a click callback, and PopupMenuState receives it as the EnterState parameter.
 * Setup hides the buttons, colours them, writes their labels, puts the talking head low when an
 * icon is shown and high when it is not, and starts the speech. The buttons tween in only when the
 * head raises FinishedSpeaking. A click passes the button index to the callback, and unless the
 * callback returns true, the popup asks the collection to exit it.
 */
using System;
using UnityEngine;
using EVDAFEN;

namespace EVDAFEN
{
	/// <summary>
	/// A plain data bag read by PopupMenuState.Setup. ButtonCount picks the button colour layout
	/// and has to be 1 or 2, while ButtonLabels fills one button text per entry.
	/// </summary>
	public class PopupMenuParameters
	{
		public string Message = null;
		public int ButtonCount = 0;
		public string[] ButtonLabels = null;

		public float IconScale = 1f;
		public tk2dSpriteCollectionData IconCollection = null;
		public string IconName = null;
		
		/// <summary>
		/// Receives the clicked button index. Returning true means the callback has handled
		/// navigation itself, so the popup does not exit on its own.
		/// </summary>
		public Func<int, bool> ButtonCallback = null;

		/// <summary>
		/// Builds a single-button popup whose label falls back to the localized gn_ok text when pOk
		/// is null or empty.
		/// </summary>
		public static PopupMenuParameters MessagePopup(string pMessage, Func<int, bool> pButtonCallback = null, string pOk = null)
		{
			return new PopupMenuParameters()
			{
				Message = pMessage,
				ButtonCount = 1,
				ButtonLabels = new string[] { string.IsNullOrEmpty(pOk) ? LanguageManager.Instance.GetText("gn_ok") : pOk },
				ButtonCallback = pButtonCallback,
			};
		}
		
		/// <summary>
		/// Index 0 is No and index 1 is Yes, matching the red and green buttons that Setup assigns,
		/// so index 1 reaching the callback means Yes.
		/// </summary>
		public static PopupMenuParameters YesNoPopup(string pMessage, Func<int, bool> pButtonCallback)
		{
			return new PopupMenuParameters()
			{
				Message = pMessage,
				ButtonCount = 2,
				ButtonLabels = new string[] { LanguageManager.Instance.GetText("gn_no"), LanguageManager.Instance.GetText("gn_yes") },
				ButtonCallback = pButtonCallback
			};
		}
	}
}

public class PopupMenuState : MenuState
{
	public tk2dButton[] Buttons;
	public tk2dTextMesh[] ButtonTexts;
	public TutorialTalkingHead TalkingHead = null;
	public BackgroundFade Background;

	public tk2dSprite Icon;
	public TransformBistate IconContainer;

	private PopupMenuParameters _parameters = null;

	public float HeadHighPosition = -2.2f;
	public float HeadLowPosition = -6f;

	private void Awake()
	{
		// Subscribed once for the component's lifetime. The end of speech is what reveals the
		// buttons.
		this.TalkingHead.FinishedSpeaking += new Action(OnFinishedSpeaking);
	}

	public override void EnterState(object pExtraParameter)
	{
		this._parameters = pExtraParameter as PopupMenuParameters;
		if (this._parameters == null)
		{
			Debug.LogError("Popup state did not get appropriate parameters");
		}
		else
		{
			this.Setup(this._parameters);
		}

		// Set even when the parameters are missing, so the dark background still appears.
		Background.ShouldBeVisible = true;
		
		// OnEnteredState runs after the delay that TweenInBistates returns.
		this.Invoke("OnEnteredState", TweenInBistates());
	}

	private void Setup(PopupMenuParameters pParams)
	{
		foreach (tk2dButton button in this.Buttons)
		{
			// Snapping every button out first keeps them all hidden until OnFinishedSpeaking
			// tweens in just the ones in use.
			button.GetComponent<TransformBistate>().SnapOut();
		}

		// A single button is green. With two buttons the first, No in YesNoPopup, is red and the
		// second is green.
		if (pParams.ButtonCount == 1)
		{
			this.Buttons[0].buttonUpSprite = this.Buttons[0].buttonDownSprite = this.Buttons[0].buttonPressedSprite = "btn_small_green";
			this.Buttons[0].RecalculateStateSprites();
		}
		else if (pParams.ButtonCount == 2)
		{
			this.Buttons[0].buttonUpSprite = this.Buttons[0].buttonDownSprite = this.Buttons[0].buttonPressedSprite = "btn_small_red";
			this.Buttons[0].RecalculateStateSprites();
			this.Buttons[1].buttonUpSprite = this.Buttons[1].buttonDownSprite = this.Buttons[1].buttonPressedSprite = "btn_small_green";
			this.Buttons[1].RecalculateStateSprites();
		}
		else
		{
			// Returning here skips the labels, the icon and the speech.
			Debug.LogError("Button count must be either 1 or 2");
			return;
		}
		
		for (int i = 0; i < pParams.ButtonLabels.Length; i++)
		{
			// Labels are upper-cased and scaled to fit 2.75 units. ButtonTexts needs at least as
			// many entries as ButtonLabels.
			this.ButtonTexts[i].text = pParams.ButtonLabels[i].ToUpper();
			this.ButtonTexts[i].ScaleToFit(2.75f);
			this.ButtonTexts[i].Commit();
		}
		
		TransformBistate headTransform = TalkingHead.GetComponent<TransformBistate>();

		if (pParams.IconCollection != null && !string.IsNullOrEmpty(pParams.IconName))
		{
			IconContainer.TweenIn();
			Icon.SwitchCollectionAndSprite(pParams.IconCollection, pParams.IconCollection.GetSpriteIdByName(pParams.IconName));
			Icon.scale = Vector3.one * pParams.IconScale;

			// Both the in and out y positions are set, so the head sits at HeadLowPosition in
			// either state whenever an icon is shown.
			headTransform.InState.Position.y = headTransform.OutState.Position.y = HeadLowPosition;
		}
		else
		{
			IconContainer.SnapOut();
			headTransform.InState.Position.y = headTransform.OutState.Position.y = HeadHighPosition;
		}
		// ApplyChanges commits the edited states before SnapOut. Speak then starts the message
		// that ends in FinishedSpeaking.
		headTransform.ApplyChanges();
		headTransform.SnapOut();
		TalkingHead.Speak(pParams.Message);
	}

	private void OnFinishedSpeaking()
	{
		// Only the first ButtonCount buttons appear.
		for (int i = 0; i < this._parameters.ButtonCount; i++)
		{
			this.Buttons[i].GetComponent<TransformBistate>().TweenIn();
		}
	}

	public override void LeaveState()
	{
		this.TalkingHead.Hide();
		Background.ShouldBeVisible = false;

		// Uses the same icon test as Setup, so the container is tweened out only if it was tweened
		// in.
		if (this._parameters != null && this._parameters.IconCollection != null && !string.IsNullOrEmpty(this._parameters.IconName))
		{
			IconContainer.TweenOut();
		}

		// Waits a fixed 0.45 s before reporting OnLeftState instead of using a tween-out duration.
		this.Invoke("OnLeftState", 0.45f);
	}

	private void ButtonClicked(int pIndex)
	{
		// Ignores clicks while a transition is in progress, for example a second tap after the
		// first one started the exit.
		if (this.MenuStateCollection.IsSwitchingStates)
		{
			return;
		}

		bool consumedCall = false;
		if (this._parameters != null && this._parameters.ButtonCallback != null)
		{
			consumedCall = this._parameters.ButtonCallback(pIndex);
		}

		// With a false or missing callback result, ExitPopupState returns to the recorded
		// pre-popup state, or just leaves when none was recorded.
		if (!consumedCall)
		{
			this.MenuStateCollection.ExitPopupState();
		}

		// Cleared after the callback runs, so a later click finds no callback.
		this._parameters = null;
	}

	/// <summary>
	/// Parameterless click handlers that forward fixed indices to ButtonClicked.
	/// </summary>
	private void Button0Clicked()
	{
		this.ButtonClicked(0);
	}

	private void Button1Clicked()
	{
		this.ButtonClicked(1);
	}

	/// <summary>
	/// Back acts as button 0, which is No in a yes/no popup and the only button in a message popup.
	/// </summary>
	protected override void OnBack()
	{
		this.Button0Clicked();
	}
}
