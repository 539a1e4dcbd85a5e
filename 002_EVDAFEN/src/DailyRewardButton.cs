using System;
using UnityEngine;

/// <summary>
/// One day's card on the daily reward screen: its coins, description and icon, and for the current
/// day the collect button. Pressing the collect button of the current card raises
/// <see cref="onCollect"/>; earlier days show as collected, later ones only as a preview.
/// </summary>
public class DailyRewardButton : MonoBehaviour
{
	public enum State
	{
		Previous,
		Current,
		Next
	}

	public tk2dTextMesh CoinsText;
	public tk2dTextMesh DescriptionText;
	public tk2dTextMesh ButtonText;

	/// <summary>
	/// Icon of a previous or next day's card.
	/// </summary>
	public tk2dBaseSprite SmallIcon;

	/// <summary>
	/// Icon of the current day's card.
	/// </summary>
	public tk2dBaseSprite LargeIcon;

	/// <summary>
	/// The collect button; shown on the current card only.
	/// </summary>
	public tk2dButton CollectButton;

	/// <summary>
	/// Shown on the cards of days already collected.
	/// </summary>
	public GameObject CollectedMarker;

	/// <summary>
	/// Height of a previous or next day's card.
	/// </summary>
	public float SmallHeight = 1.0f;

	/// <summary>
	/// Height of the current day's card.
	/// </summary>
	public float LargeHeight = 1.6f;

	public event Action<DailyRewardButton> onCollect;

	private State _state = State.Next;

	public float Height
	{
		get { return _state == State.Current ? LargeHeight : SmallHeight; }
	}

	protected void Awake()
	{
		if (CollectButton != null)
		{
			CollectButton.targetObject = gameObject;
			CollectButton.messageName = "OnCollectPressed";
		}
	}

	public void Set(State pState, string pCoins, string pDescription, string pButtonText, string pSmallIcon, string pLargeIcon)
	{
		_state = pState;
		bool lIsCurrent = pState == State.Current;

		SetText(CoinsText, pCoins);
		SetText(DescriptionText, pDescription);
		SetText(ButtonText, pButtonText);

		SmallIcon.spriteId = SmallIcon.GetSpriteIdByName(pSmallIcon);
		SmallIcon.gameObject.SetActive(!lIsCurrent);
		LargeIcon.spriteId = LargeIcon.GetSpriteIdByName(pLargeIcon);
		LargeIcon.gameObject.SetActive(lIsCurrent);

		CollectButton.gameObject.SetActive(lIsCurrent);
		if (CollectedMarker != null)
		{
			CollectedMarker.SetActive(pState == State.Previous);
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void OnCollectPressed()
	{
		if (_state == State.Current && onCollect != null)
		{
			onCollect(this);
		}
	}

	private static void SetText(tk2dTextMesh pText, string pValue)
	{
		pText.text = pValue;
		pText.Commit();
		pText.gameObject.SetActive(!string.IsNullOrEmpty(pValue));
	}
}
