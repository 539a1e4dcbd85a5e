/*
 * Lists the player's active stunts and rank progress, and leads either to buying a stunt out or
 * back to Start. On entry each StuntManager.ActiveStunts entry is written in order into the
 * StuntListItem children gathered in Awake, and any leftover items are cleared. The three buyout
 * buttons pass the stunt in the matching slot to the BuyoutStunt state, whose No button and
 * cash-in both lead back here.
 */
using UnityEngine;

public class ActiveStuntsMenuState : MenuState
{
    public tk2dButton BackButton;
    public StuntManager StuntManager;
	public RankDatabase RankDatabase;

    /// <summary>
    /// Gathered once in Awake in hierarchy order; slot i is the one OnBuyoutButton(i) reads.
    /// </summary>
    StuntListItem[] _stuntListItems;

    void Awake()
    {
	    _stuntListItems = GetComponentsInChildren<StuntListItem>();
    }

    public override void EnterState( object pExtraParameter )
    {
        // Invoke below waits in scaled time, so with a time scale of 0 OnEnteredState would never
        // fire.
        Time.timeScale = 1;
        gameObject.SetActive( true );

        int filledStuntItems = 0;
        foreach (var stunt in StuntManager.ActiveStunts)
        {
            _stuntListItems[filledStuntItems].SetStunt( stunt );
            ++filledStuntItems;
        }        

        // Slots after the last active stunt get null; e.g. two active stunts and three items
        // clears item 2.
        for ( int i = filledStuntItems; i < _stuntListItems.Length; i++ )
        {
            _stuntListItems[i].SetStunt( null );
        }
		
		//Update rank progress bar
		EVDAFEN.PlayerProfile playerProfile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
		GetComponentInChildren<RankProgress>().SetTextFromLevel(playerProfile.PlayerLevel, RankDatabase);
		GetComponentInChildren<RankProgress>().SetProgressFromPoints(playerProfile.StuntPoints, playerProfile.PlayerLevel, playerProfile.PlayerRank, RankDatabase);

        // EnteredState is raised only after the longest bistate tween has finished.
        Invoke( "OnEnteredState", TweenInBistates() );
    }

    public override void LeaveState()
    {
        Invoke( "OnLeftState", TweenOutBistates() );
    }

    void OnEnable()
    {
        // The handler is added on every enable and removed again on disable.
        BackButton.gameObject.GetComponent<tk2dButton>().ButtonUpEvent += OnBackButton;
    }

    void OnDisable()
    {
        BackButton.gameObject.GetComponent<tk2dButton>().ButtonUpEvent -= OnBackButton;
    }

    void OnBackButton( tk2dButton source )
    {
        if ( MenuStateCollection.IsSwitchingStates )
            return;

        MenuStateCollection.SwitchToState( "Start" );
    }
	
    protected override void OnBack()
    {
        OnBackButton( null );
    }

    protected void OnBuyoutButton( int pButtonIdx )
    {
        MenuStateCollection.SwitchToState( "BuyoutStunt", _stuntListItems[pButtonIdx].Stunt );
    }

    protected void OnBuyoutButton0()
    {
        OnBuyoutButton( 0 );
    }

    protected void OnBuyoutButton1()
    {
        OnBuyoutButton( 1 );
    }

    protected void OnBuyoutButton2()
    {
        OnBuyoutButton( 2 );
    }
}
