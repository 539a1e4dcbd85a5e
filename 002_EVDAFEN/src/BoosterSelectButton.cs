using System;
using UnityEngine;
using EVDAFEN;

/// <summary>
/// A toggle for one booster on the booster select screen, pressed through the tk2dButton on its
/// object. Selecting it enables the booster in the <see cref="GameParameters"/> it was given and
/// deselecting it disables it again; a locked button stays selected. A press raises
/// <see cref="CombinationEnabled"/> when it turns on a booster of a combination group (not
/// <c>None</c>, which combines with any booster), then <see cref="StateChanged"/>.
/// </summary>
public class BoosterSelectButton : MonoBehaviour
{
	/// <summary>
	/// Shows the booster's icon.
	/// </summary>
	public tk2dBaseSprite Icon;

	/// <summary>
	/// Shown while the booster is selected.
	/// </summary>
	public GameObject SelectedMarker;

	/// <summary>
	/// Shown while the button is locked.
	/// </summary>
	public GameObject LockedMarker;

	public event Action<bool, BoosterMetadata> StateChanged;
	public event Action<BoosterMetadata> CombinationEnabled;

	private BoosterMetadata _boosterMetadata;
	private GameParameters _gameParameters;
	private bool _isSelected;
	private bool _isLocked;

	public BoosterMetadata BoosterMetadata
	{
		get { return _boosterMetadata; }
		set
		{
			_boosterMetadata = value;
			if (Icon != null && value != null && value.IconCollection != null)
			{
				Icon.SwitchCollectionAndSprite(value.IconCollection, value.IconCollection.GetSpriteIdByName(value.IconBaseName));
			}
		}
	}

	/// <summary>
	/// The parameters of the next game; the selection is written into them, now and on every change.
	/// </summary>
	public GameParameters GameParameters
	{
		set
		{
			_gameParameters = value;
			ApplySelection();
		}
	}

	public bool IsLocked
	{
		get { return _isLocked; }
		set
		{
			_isLocked = value;
			if (LockedMarker != null)
			{
				LockedMarker.SetActive(value);
			}
		}
	}

	public bool IsSelected
	{
		get { return _isSelected; }
		set
		{
			_isSelected = value;
			ApplySelection();
		}
	}

	protected void Awake()
	{
		tk2dButton lButton = GetComponent<tk2dButton>();
		if (lButton != null)
		{
			lButton.targetObject = gameObject;
			lButton.messageName = "OnPressed";
		}
	}

	private void OnPressed()
	{
		if (_isLocked && _isSelected)
		{
			return;
		}
		IsSelected = !_isSelected;
		if (_isSelected && _boosterMetadata.Combination != BoosterCombination.None && CombinationEnabled != null)
		{
			CombinationEnabled(_boosterMetadata);
		}
		if (StateChanged != null)
		{
			StateChanged(_isSelected, _boosterMetadata);
		}
	}

	private void ApplySelection()
	{
		if (SelectedMarker != null)
		{
			SelectedMarker.SetActive(_isSelected);
		}
		if (_gameParameters == null || _boosterMetadata == null)
		{
			return;
		}
		if (_isSelected)
		{
			_gameParameters.EnableBooster(_boosterMetadata.Id);
		}
		else
		{
			_gameParameters.DisableBooster(_boosterMetadata.Id);
		}
	}
}
