/*
 * Shows a scrolling credits list, built once in Awake from text-mesh prefabs stacked downward
 * inside a draggable container. Entering resets the scroll and enables the container and this
 * state's own camera; leaving turns both off and stops the particles after the tweens end.
 * Reaching the bottom records the time in the profile and fires confetti, with applause at most
 * once per visit.
 */
using System;
using UnityEngine;
using EVDAFEN;

public class CreditsMenuState : MenuState
{
    const float Spacing = 1.0f;
    public Camera InternalCamera;
    public tk2dTextMesh TitlePrefab;
    public tk2dTextMesh TextPrefab;
    public tk2dTextMesh FineprintPrefab;
	
	public DraggableContainer		DraggableContainer;

    public AudioClip[]              ConfettiSfx;
    public AudioClip[]              ApplauseSfx;

    /// <summary>
    /// Reset in EnterState so applause plays only the first time the bottom is reached per visit.
    /// </summary>
    private bool                    hasPlayedApplauseThisTime;


    void Awake()
    {
        // Camera and container stay off until EnterState, so the built list is neither drawn nor
        // draggable while another state is shown.
        InternalCamera.enabled = false;
		
		DraggableContainer.HitMaximumOffset += OnHitBottom;
		DraggableContainer.enabled = false;
		
		Build();
    }
	
    void OnHitBottom()
    {
        PlayerProfileRegistry.Instance.ActiveProfile.LastTimeSeenCreditsScreen = DateTime.Now;
        var delay = 0.0f;
        // Particle systems start 0.1 s apart: the first at once, the next after 0.1 s, and so on.
        foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>())
        {
            // Copied to a local so each delayed callback captures its own particle system.
            var localP = particleSystem;
            uFuga.Instance.Delay( delay, () => localP.Play() );
            delay += 0.1f;
        }
        Audio.PlayRandom(ConfettiSfx);
        if (!hasPlayedApplauseThisTime)
        {
            hasPlayedApplauseThisTime = true;
            Audio.PlayRandom( ApplauseSfx );
        }
        
    }
	

    public override void EnterState( object pExtraParameter )
    {
        // The scroll returns to the top on every entry.
        DraggableContainer.Offset = 0f;

        InternalCamera.enabled = true;
        DraggableContainer.enabled = true;
        
        hasPlayedApplauseThisTime = false;
        
        Invoke( "OnEnteredState", TweenInBistates() );
    }

    public override void LeaveState()
    {
        // A local handler runs instead of OnLeftState so camera, container and particles are shut
        // down only once the tweens end.
        Invoke( "OnStatesTweenedOut", TweenOutBistates() );
    }

    protected void OnStatesTweenedOut()
    {
        InternalCamera.enabled = false;
        DraggableContainer.enabled = false;

        foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>(  ))
        {
            particleSystem.Stop();
        }
        
        OnLeftState();
    }

    protected void OnBackButton()
    {
        MenuStateCollection.SwitchToState( "Settings" );
    }

    void OnEVDAFENButton()
    {
        UnityEngine.Application.OpenURL("http://www.gamestudio.example/?src=it2");
    }

    public void Build()
    {
        // y walks downward, each Create call returning the height it used. E.g. the first
        // fineprint moves y from -0.7 to -1.4, the 8-unit gap to -9.4, and each titled section
        // with one name then takes 1.3 + 1.1 + 1 = 3.4.
        var y = -0.7f;
        var languageManager = LanguageManager.Instance;
        
        y -= CreateFineprint(languageManager.GetText("cr_a_game_by"), y);
        y -= 8f;
        y -= CreateTitle("cr_ma_title", y);
        y -= CreateText( "Alex Rowan", y );
        y--;
        
        y -= CreateTitle("cr_jp_title", y);
        y -= CreateText( "Sam Keller", y );
        y--;

        y -= CreateTitle("cr_jo_title", y);
        y -= CreateText( "Dana Fisk", y );
        y--;
        
        y -= CreateTitle("cr_pj_title", y);
        y -= CreateText( "Robin T M Hale", y );
        y--;

        y -= CreateTitle("cr_ce_title", y);
        y -= CreateText( "Chris Wendell", y );
        y--;

        y -= CreateTitle("cr_pl_title", y);
        y -= CreateText( "Toby Marsh", y );
        y--;
        
        y -= CreateTitle("cr_eg_title", y);
        y -= CreateText( "Lee Carver", y );
        y--;
        
        y -= CreateTitle("cr_om_title", y);
        y -= CreateText( "Noel Brandt ", y );
        y--;
        
        y -= CreateTitle("cr_interns_title", y);
        y -= CreateText( "Kai Morrow", y );
        y -= CreateText("Jesse Lund", y);
        y -= CreateText( "Riley Frost", y );
        y -= CreateText( "Casey Nolan", y );
        y--;


        y -= CreateTitle("cr_thanks_title", y);
        y -= CreateText( languageManager.GetText("cr_our_families"), y );
        y -= CreateText( languageManager.GetText("cr_the_icy_tower_community"), y );
        y -= CreateText( "Northwind Media", y );
        y -= CreateText( "Bluebird Audio", y );
        y--;
        
        y -= CreateTitle("cr_fine_print_title", y);
        y -= CreateFineprint( string.Format( languageManager.GetText( "cr_fine_print" ), BuildVersion.Version ), y );

        // The drag range is the list's total height less 2 units; reaching it raises
        // HitMaximumOffset, handled by OnHitBottom.
        DraggableContainer.MaximumOffset = -y - 2.0f;
    }

    /// <summary>
    /// Titles take a string id to look up, while CreateText and CreateFineprint take finished text.
    /// </summary>
    protected float CreateTitle(string pStringId, float y)
    {
        CreatePrefab( TitlePrefab, LanguageManager.Instance.GetText( pStringId ), y );
        return 1.3f;
    }
    
    protected float CreateText(string pString, float y)
    {
        CreatePrefab( TextPrefab, pString, y );
        return 1.1f;
    }

    protected float CreateFineprint(string pString, float y)
    {
        CreatePrefab( FineprintPrefab, pString, y, 11 );
        return 0.7f;
    }

    /// <summary>
    /// A positive wrap width wraps the text at that width; otherwise the text is scaled to fit a
    /// width of 9 and committed.
    /// </summary>
    protected void CreatePrefab( tk2dTextMesh pPrefab, string pString, float y, float pWordWrapWidth = 0f)
    {
        var textMesh = Instantiate(pPrefab) as tk2dTextMesh;
        textMesh.transform.parent = DraggableContainer.transform;
        textMesh.transform.localPosition = new Vector3(0, y, 0);
        
        textMesh.text = pString;
        
        if ( pWordWrapWidth > 0f )
        {
            textMesh.WordWrap( pWordWrapWidth );
        }
        else
        {
            textMesh.ScaleToFit( 9f );
            textMesh.Commit();
        }
    }

    protected override void OnBack()
    {
        OnBackButton();
    }
}
