/*
 * Lets the player pick boosters before a game, shows what the selection will cost and starts the
 * game by paying for it. Awake builds one button per BoosterDatabase entry, and
 * LayoutBoosterButtons, run again on every entry, hides unavailable ones, arranges the rest in a
 * grid and restores or forces selections. Button events drive UpdateTotalCost, which feeds the
 * cost box, the coin counter offset and the bubble; it also runs on every coin balance change
 * while this state is active. OnShopButton saves the selection so it survives a trip to the shop
 * and back.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using EVDAFEN;
using Debug = UnityEngine.Debug;

public class BoosterSelectMenuState : MenuState
{
    public GameObject BoosterButtonContainer;
    public tk2dTextMesh TotalCostText;
    public InventoryCoinCounter CoinCounter;
	public TransformBistate HaroldBubble;
	public tk2dTextMesh HaroldBubbleText;
	
	public tk2dTextMesh BoosterInfoText;
	public tk2dSprite BoosterInfoIcon;
	public tk2dTextMesh EmptyInfoText;
	public TransformBistate TotalCostBox;

    /// <summary>
    /// Holds every button created, hidden ones included; hidden buttons are moved aside, not
    /// destroyed.
    /// </summary>
    private List<BoosterSelectButton> _createdButtons = new List<BoosterSelectButton>();

    public BoosterSelectButton BoosterButtonPrefab;

    public GameContext GameContext;
    public AudioClip DenySound;
    public AudioClip PlaySound;

    public Vector2 BoosterButtonSpacing;
	

	protected string _previousState;


    void Awake()
    {
        SetupBoosterButtons();
        LayoutBoosterButtons();
    }

    public override void EnterState( object pExtraParameter )
    {
		// Returning from the shop, directly or through cashing in a stunt completed there, keeps
		// the state we came from before it, so Back does not loop back into the shop.
		if(MenuStateCollection.PreviousStateName != "MyStuff" && MenuStateCollection.PreviousStateName != "PostgameActiveStunts")
		{
			_previousState = MenuStateCollection.PreviousStateName;
		}
		
        BoosterInfoText.gameObject.SetActive( false );
        BoosterInfoIcon.gameObject.SetActive( false );
        EmptyInfoText.gameObject.SetActive( true );
		
        Invoke( "OnEnteredState", TweenInBistates() );

        PlayerProfileRegistry.Instance.ActiveProfile.CoinBalanceChanged += UpdateTotalCost;

        LayoutBoosterButtons();

        // Snapped out first so that UpdateTotalCost tweens it in only when the selection costs
        // coins.
        TotalCostBox.SnapOut();

        UpdateTotalCost();
        CoinCounter.UpdateInstantly();
    }

    public override void LeaveState()
    {
        PlayerProfileRegistry.Instance.ActiveProfile.CoinBalanceChanged -= UpdateTotalCost;
		HaroldBubble.TweenOut();
        Invoke( "OnLeftState", TweenOutBistates() );
		TotalCostBox.TweenOut();
    }
	
	void ShakeHaroldBubble()
	{
		HaroldBubble.SnapIn();
		// Tweens already running on the bubble's transform are stopped so none runs alongside the
		// punch, which moves it 0.4 units along x over 0.3 s.
		Go.killAllTweensWithTarget(HaroldBubble.transform);
		HaroldBubble.transform.PunchPosition( new Vector3( 0.4f, 0f, 0f ), 0.3f);
	}

	/// <summary>
	/// Filled by OnShopButton and cleared by the next LayoutBoosterButtons, so a saved selection is
	/// restored only on the first layout after the shop.
	/// </summary>
	protected List<string> _previouslySelectedBoosters = new List<string>();

    void OnShopButton()
    {
		_previouslySelectedBoosters.Clear();
		foreach ( var button in _createdButtons )
		{
			if ( button.IsSelected )
			{
				_previouslySelectedBoosters.Add( button.BoosterMetadata.Id );
			}
		}
		MenuStateCollection.SwitchToState( "MyStuff", (int)MyStuffMenuState.SwitchTo.Booster );
    }

    void OnStartGameButton()
    {
        if ( MenuStateCollection.IsSwitchingStates )
            return;
        
        PlayerProfile player = PlayerProfileRegistry.Instance.ActiveProfile;

        // The cost is read before any booster is used up: a selected booster with one owned copy
        // costs nothing, but would be charged if GetTotalCost ran after RemoveBoosters took that
        // copy.
        var cost = GetTotalCost();
        if ( player.CoinBalance < cost )
        {
			// When no hint is shown, the deny sound and the shake are the feedback; either way
			// nothing is spent.
			if(!CoinsTabPage.ShowBuyCoinsHint(cost, null, null))
			{
	            Audio.Play( DenySound );
				ShakeHaroldBubble();
			}
            return;
        }

        Audio.Play( PlaySound );

        // Use up one owned booster for each selected booster that is in the inventory
        foreach ( var button in _createdButtons )
        {
	        if ( button.IsSelected )
	        {
				if( player.BoosterInventory.GetCount( button.BoosterMetadata.Id ) > 0 )
				{
					player.BoosterInventory.RemoveBoosters( button.BoosterMetadata.Id, 1 );
				}
			}
        }

        player.TakeCoins( cost );

        // Drops the pending-cost offset set by UpdateTotalCost now that the coins are really
        // taken.
        CoinCounter.CoinCountOffset = 0;
        CoinCounter.UpdateInstantly();
        MenuStateCollection.SwitchToState( "Game" );
    }

    void OnInventoryButton()
    {
        if ( MenuStateCollection.IsSwitchingStates )
            return;
        
        MenuStateCollection.SwitchToState( "MyStuff", (int?)MyStuffMenuState.SwitchTo.Store );
    }

    protected void OnBackButton()
    {
        if ( MenuStateCollection.IsSwitchingStates )
            return;

        MenuStateCollection.SwitchToState( _previousState );
    }

    private void SetupBoosterButtons()
    {
        foreach ( var boosterData in BoosterDatabase.Instance.BoosterMetadata )
        {
            var button = Instantiate( BoosterButtonPrefab ) as BoosterSelectButton;
            _createdButtons.Add( button );
            var tk2d = button.GetComponent<tk2dButton>();
            
            button.BoosterMetadata = boosterData;
            button.StateChanged += OnBoosterEnabledOrDisabled;
            button.CombinationEnabled += OnBoosterCombinationEnabled;
            
            tk2d.transform.parent = BoosterButtonContainer.transform;
            tk2d.viewCamera = CameraUtility.GetFirstCameraFor(gameObject);

            button.IsSelected = false;
        }
    }

    private void LayoutBoosterButtons()
    {
        PlayerProfile playerProfile = PlayerProfileRegistry.Instance.ActiveProfile;
        
        if ( _createdButtons.Count == 0 )
            SetupBoosterButtons();

        var visibleButtons = new List<BoosterSelectButton>();

        for ( int i = 0; i < _createdButtons.Count; i++ )
        {
            _createdButtons[i].GameParameters = GameContext.NextGameParameters;
            
            // Shown when sold in the shop or when the player owns at least one; hidden ones are
            // deselected so they add nothing to GetTotalCost.
            if ( _createdButtons[i].BoosterMetadata.AvailableInShop || playerProfile.BoosterInventory.GetCount( _createdButtons[i].BoosterMetadata.Id ) > 0 )
            {
                visibleButtons.Add( _createdButtons[i] );
            }
            else
            {
                if ( _createdButtons[i].IsSelected )
                {
                    Debug.Log( "Did deselect a button that was selected and is now hidden" );
                    _createdButtons[i].IsSelected = false;   
                }
                
                _createdButtons[i].transform.localPosition = new Vector3( 1000, 0f, 0f );
            }
        }

	    // Exactly four buttons use a 2x2 grid instead of a row of 3 and a row of 1.
	    int maxButtonsPerRow = 3;
	    if ( visibleButtons.Count == 4 )
	    {
	        maxButtonsPerRow = 2;
	    }

        const float startYPos = 2;
        
        for ( int i = 0; i < visibleButtons.Count; i++ )
        {
            int row = i / maxButtonsPerRow;
            // Each row is centred: e.g. five visible buttons put row 0 at x = spacing.x times -1,
            // 0 and 1, and row 1 at -0.5 and 0.5, with y = 2 and 2 - spacing.y.
            int buttonsOnRow = Mathf.Min( visibleButtons.Count - row * maxButtonsPerRow, maxButtonsPerRow );
            int col = i % maxButtonsPerRow;
            visibleButtons[i].transform.localPosition = new Vector3( BoosterButtonSpacing.x * ( -( buttonsOnRow - 1 ) * 0.5f + col ), -row * BoosterButtonSpacing.y + startYPos, 0 );
            visibleButtons[i].transform.localScale = Vector3.one;
        }

        foreach ( var button in visibleButtons )
        {
            // Boosters with forced-use copies, such as daily rewards, are selected and locked so
            // they cannot be turned off; the others take the saved selection or none.
            if ( playerProfile.BoosterInventory.GetForcedUseCount( button.BoosterMetadata.Id ) > 0 )
            {
                button.IsSelected = true;
                button.IsLocked = true;
            }
			else
			{
				button.IsSelected = _previouslySelectedBoosters.Contains(button.BoosterMetadata.Id);
				button.IsLocked = false;
			}
        }

        _previouslySelectedBoosters.Clear();
    }

    /// <summary>
    /// Sums CoinCost only for selected boosters the player owns none of; owned ones are paid by
    /// using a copy. E.g. one owned and one 50-coin booster selected gives 50.
    /// </summary>
    private int GetTotalCost()
    {
        var cost = 0;
        foreach ( var button in _createdButtons )
        {
            if ( button.IsSelected && PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory.GetCount( button.BoosterMetadata.Id ) == 0 )
            {
                
                cost += button.BoosterMetadata.CoinCost;
            }
        }
        return cost;
    }

    private void UpdateTotalCost()
    {
        var cost = GetTotalCost();
        // The old text stays when the cost is zero, while the cost box tweens out.
        if ( cost > 0 )
        {
            TotalCostText.text = TextUtility.FormatInteger( cost );
            TotalCostText.Commit();
            TotalCostBox.TweenIn();
        }
        else
        {
            TotalCostBox.TweenOut();
        }
        // The pending cost goes to the counter as a negative offset, e.g. -50 for a 50-coin
        // selection.
        CoinCounter.CoinCountOffset = -cost;

		// The bubble stays in only while the selection costs more than the balance.
		if(PlayerProfileRegistry.Instance.ActiveProfile.CoinBalance < cost)
		{
			HaroldBubble.TweenIn();
		}
		else
		{
			HaroldBubble.TweenOut();
		}
    }
	
	/// <summary>
	/// The info panel shows the booster switched on last; switching any booster off returns the
	/// empty text even if others stay selected.
	/// </summary>
	public void OnBoosterEnabledOrDisabled(bool pEnabled, BoosterMetadata pMetaData)
	{
		if(pEnabled)
		{
			BoosterInfoText.text = LanguageManager.Instance.GetText(pMetaData.DescriptionStringId);
			BoosterInfoText.WordWrap(7);
			BoosterInfoText.Commit();
			BoosterInfoIcon.spriteId = BoosterInfoIcon.GetSpriteIdByName(pMetaData.InventoryIconName);
			
	        BoosterInfoText.gameObject.SetActive( true );
	        BoosterInfoIcon.gameObject.SetActive( true );
	        EmptyInfoText.gameObject.SetActive( false );
		}
		else
		{
	        BoosterInfoText.gameObject.SetActive( false );
	        BoosterInfoIcon.gameObject.SetActive( false );
	        EmptyInfoText.gameObject.SetActive( true );
		}
		UpdateTotalCost();
	}

    /// <summary>
    /// Boosters sharing a Combination value exclude each other: turning one on deselects every
    /// other button with the same value.
    /// </summary>
    private void OnBoosterCombinationEnabled( BoosterMetadata pMetaData )
    {
        // A locked (forced-use) booster keeps its place; the one just pressed gives way to it.
        if ( _createdButtons.Exists( b => b.IsLocked && b.BoosterMetadata.Id != pMetaData.Id && b.BoosterMetadata.Combination == pMetaData.Combination ) )
        {
            _createdButtons.Find( b => b.BoosterMetadata.Id == pMetaData.Id ).IsSelected = false;
            return;
        }

        foreach ( var button in _createdButtons )
        {
            // Do not disable pressed button
            if ( button.BoosterMetadata.Id == pMetaData.Id )
                continue;

            if ( button.BoosterMetadata.Combination == pMetaData.Combination )
            {
                button.IsSelected = false;
            }
        }
    }


    protected override void OnBack()
    {
        OnBackButton();
    }
}
