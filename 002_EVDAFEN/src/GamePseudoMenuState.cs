/*
 * Stands in the menu system for the running game: entering starts, resumes or quits a game
 * depending on the parameter, and leaving pauses it. Pause changes from GameContext switch the
 * pause button, on-screen controls and sleep setting, and both an application pause and Back ask
 * the game to pause. A new game's tweens and music start only when GameContext reports
 * GameStarted.
 */
using UnityEngine;
using EVDAFEN;

public class GamePseudoMenuState : MenuState
{
	public enum GameAction
	{
	    Resume, 
		Quit,
	}
	
	public GameContext GameContext;
	
	public AudioClip[] IngameMusic;
	/// <summary>
	/// -1 means no clip has played yet, which forces a pick in StartIngameMusic.
	/// </summary>
	protected int _lastIngameMusicClip = -1;
	
	 public TransformBistate PauseButton;
	 public TransformBistate OnScreenControls;
	
	protected void Awake()
	{
		GameContext.PauseChanged += OnPauseChanged;
		uFuga.Instance.onApplicationPause += OnApplicationPause;
	}
	
	protected void Start()
	{
		// Calls MenuState.Start so StartPosition is still recorded.
		base.Start();
		
		
		OnScreenControls.SnapOut();
	}
	
	protected void OnApplicationPause(bool pOnPause)
	{
		if(pOnPause)
		{
			GameContext.TryPause();
		}
	}
	
    protected override void OnBack()
    {
		GameContext.TryPause();
    }
	
	private void OnPauseChanged(bool pIsPaused)
	{
		if(pIsPaused)
		{
			PauseButton.TweenOut();
			OnScreenControls.TweenOut();
			// Sleep is allowed while paused and blocked while a game runs unpaused.
			SleepModeController.Instance.IsSleepingAllowed = true;
		}
		else
		{
			// Unpausing with no game running leaves the button and controls hidden.
			if(GameContext.IsGameRunning)
			{
				PauseButton.TweenIn();
				if(PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl)
				{
					OnScreenControls.TweenIn();
				}
				SleepModeController.Instance.IsSleepingAllowed = false;
			}
		}
	}
	
	
	public override void EnterState( object pExtraParameter )
    {
        // EnteredState fires at once, before the game is set up, unlike states that wait for their
        // tweens.
        OnEnteredState();

        // We are in derived test scene
        if ( GameContext == null )
            return;

        if ( pExtraParameter is GameAction )
        {
            var action = (GameAction)pExtraParameter;
            switch ( action )
            {
                case GameAction.Resume:
                    TweenInBistates();
                    GameContext.ResumeGame();
                    break;
					
                case GameAction.Quit:
                    GameContext.AbortGame();
                    MenuStateCollection.SwitchToState( "Start" );
                    break;
            }
        }
        else
        {
            // OnGameStarted removes this handler, so it runs once per started game.
            GameContext.GameStarted += OnGameStarted;
            GameContext.StartGame( GameContext.NextGameParameters );
        }
    }
	
	protected void StartIngameMusic()
	{
        if (IngameMusic.Length > 0)
        {
            int clipIndex = _lastIngameMusicClip;
            // Picks a clip other than the last one; a single clip is picked once and then
            // repeats.
            while (clipIndex < 0 || (IngameMusic.Length > 1 && clipIndex == _lastIngameMusicClip))
            {
                clipIndex = UnityEngine.Random.Range( 0, IngameMusic.Length );
            }
            
            Audio.PlayMusic( IngameMusic[clipIndex] );
            
            _lastIngameMusicClip = clipIndex;
        }
	}

    protected void OnGameStarted()
    {
        TweenInBistates();

        GameContext.GameStarted -= OnGameStarted;

        GameContext.IsPaused = false;
		
		StartIngameMusic();
    }
	
	
	public void OnPauseButtonClicked()
	{
		GameContext.TryPause();
	}
	
	public override bool WantsDarkBackground { get { return false; } }
	
    public override void LeaveState()
    {
        if ( GameContext != null )
            GameContext.IsPaused = true;

        this.InvokeRealtime("OnLeftState", TweenOutBistates());
    }
}
