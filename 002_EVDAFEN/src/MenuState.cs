/*
 * Base for every menu screen in a MenuStateCollection. OnTakeOwnership stores the owning
 * collection, which IsActiveState, LateUpdate and derived states read, so it must be called before
 * those run. EnterState and LeaveState report completion through the EnteredState and LeftState
 * events; derived states usually raise them after the delay returned by TweenInBistates or
 * TweenOutBistates. Escape is routed to each state's OnBack.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using EVDAFEN;
using Debug = UnityEngine.Debug;

public abstract class MenuState : MonoBehaviour
{
    public string Name;

    MenuStateCollection _menuStateCollection;
    
    Camera _interfaceCamera;

    protected abstract void OnBack();

    [HideInInspector]
    public Vector3 StartPosition = Vector3.zero;

	public event EventHandler EnteredState;
	public event EventHandler LeftState;

    public bool IsActiveState { get { return _menuStateCollection.ActiveState == this; } }
    
    public Camera InterfaceCamera
    {
        get
        {
            if ( _interfaceCamera == null )
            {
                // Found by object name on first use and cached afterward.
                _interfaceCamera = GameObject.Find( "_Interface Camera" ).GetComponent<Camera>();
            }
            return _interfaceCamera; 
        }
    }
    
    protected MenuStateCollection MenuStateCollection { get { return _menuStateCollection; } }

    public void OnTakeOwnership( MenuStateCollection pCollection )
    {
        _menuStateCollection = pCollection;
    }

    protected void Start()
    {
        StartPosition = transform.position;
    }

    protected void LateUpdate()
    {
        // Escape is checked with GetKeyDown, so OnBack runs once per press unless a switch is in
        // progress.
        if ( ! _menuStateCollection.IsSwitchingStates && Input.GetKeyDown(KeyCode.Escape) )
        {
            OnBack();
        }
    }
	
    public virtual void EnterState( object pExtraParameter )
    {
        gameObject.SetActive( true );
        OnEnteredState();
    }
	
	protected void OnEnteredState()
	{
		if ( EnteredState != null )
		{
			EnteredState( this, EventArgs.Empty );
		}
	}

    public virtual bool WantsDarkBackground { get { return true; } }

    /// <summary>
    /// The base version raises LeftState first and then deactivates the object, with no tween
    /// delay.
    /// </summary>
    public virtual void LeaveState()
    {
        OnLeftState();
        gameObject.SetActive( false );
    }

    protected void OnLeftState()
    {
        if ( LeftState != null )
        {
            LeftState( this, System.EventArgs.Empty );
        }
    }
	
	
	/// <summary>
	/// Returns the longest duration among bistates not under manual control, e.g. 0.3 and 0.5 s
	/// give 0.5, and 0 when there are none.
	/// </summary>
	protected float TweenOutBistates()
	{
	    var totalWaitTime = 0f;
	    foreach( var bistate in GetComponentsInChildren<TransformBistate>() )
	    {
	        if( ! bistate.ManualControl )
	        {
	            totalWaitTime = Mathf.Max( totalWaitTime, bistate.TweenOut() );
	        }
	    }
	    
	    return totalWaitTime;
	}
	
	protected float TweenInBistates()
	{
	    var totalWaitTime = 0f;
	    foreach( var bistate in GetComponentsInChildren<TransformBistate>() )
	    {
	        if( ! bistate.ManualControl )
	        {
	            totalWaitTime = Mathf.Max( totalWaitTime, bistate.TweenIn() );
	        }
	    }
	    
	    return totalWaitTime;
	}
}
