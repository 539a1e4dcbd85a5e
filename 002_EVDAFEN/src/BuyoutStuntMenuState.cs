/*
 * Offers to complete one stunt at once for coins. EnterState takes the Stunt passed from
 * ActiveStunts and shows the balance and price; Yes takes the coins, force-completes the stunt
 * and, after a short delay, moves to StuntCashin with ActiveStunts as the state after it, while No
 * returns straight to ActiveStunts.
 */
using UnityEngine;
using EVDAFEN;

public class BuyoutStuntMenuState : MenuState
{
	public StuntDatabase StuntDatabase;
	
    public AudioClip PurchaseSoundEffect;
    public AudioClip CantAffordSoundEffect;

	public StuntManager StuntManager;
	public StuntListItem StuntListItem;
	public tk2dTextMesh CoinBalanceText;
	public tk2dTextMesh CoinCostText;
	public ParticleSystem BuyParticles;
	
    /// <summary>
    /// Price grows with the stunt's point value: e.g. base 100, 5 points and 20 per point give 200.
    /// It is recomputed on every read.
    /// </summary>
    protected int UnlockCoinCost { get {
		return StuntDatabase.BuyoutCoinCostBase + StuntDatabase.FindStunt( _stunt.Id).PointValue * StuntDatabase.BuyoutCoinCostPerPoint;
    } } 
	
	protected Stunt _stunt;
	bool _isSkipping;
	

    public override void EnterState( object pExtraParameter )
    {
        // Any other parameter keeps the stunt from the previous entry.
        if ( pExtraParameter is Stunt )
        {
            _stunt = pExtraParameter as Stunt;
			StuntListItem.Stunt = _stunt;
        }
		
		
		_isSkipping = false;
		
		CoinBalanceText.text = TextUtility.FormatInteger( PlayerProfileRegistry.Instance.ActiveProfile.CoinBalance );
		CoinBalanceText.Commit();

		CoinCostText.text = TextUtility.FormatInteger( UnlockCoinCost );
		CoinCostText.Commit();
		

        Invoke( "OnEnteredState", TweenInBistates() );
    }

    public override void LeaveState()
    {
        Invoke( "OnLeftState", TweenOutBistates() );
    }

    protected void OnYesButton()
    {
		if(_isSkipping)
			return;
	
		// Set before the balance check so a second Yes, or a No, is ignored while the purchase
		// plays out.
		_isSkipping = true;

        var player = PlayerProfileRegistry.Instance.ActiveProfile;

        if ( player.CoinBalance >= UnlockCoinCost )
        {
			player.TakeCoins( UnlockCoinCost );
			_stunt.ForceComplete();
			StuntManager.SignalStuntSkipped( _stunt );
            Audio.Play( PurchaseSoundEffect );
			BuyParticles.Play(true);

	        // The 0.6 s wait lets the purchase sound and particles play before the switch.
	        Invoke( "GotoStuntCashIn", 0.6f );
        }
        else
        {
            MenuStateCollection.PopupState("Popup", PopupMenuParameters.MessagePopup( LanguageManager.Instance.GetText( "bs_outofcoinsstatement" ), null, null));
            Audio.Play( CantAffordSoundEffect );
        }
    }

	protected void GotoStuntCashIn()
	{
        MenuStateCollection.SwitchToState( "StuntCashin", new PostGameParameters() { NextState = "ActiveStunts" } );
	}

    protected override void OnBack()
    {
        OnNoButton();
    }

    protected void OnNoButton()
    {
		if(_isSkipping)
			return;
	
        MenuStateCollection.SwitchToState( "ActiveStunts" );
    }

    protected void OnCoinCounterClicked()
    {
        MenuStateCollection.SwitchToState( "MyStuff", (int)MyStuffMenuState.SwitchTo.Store );
    }
}
