/*
 * A lazily created wrapper that shows and hides the loading overlay object passed to Init. It
 * tracks visibility, so repeated calls do nothing.
 */
using UnityEngine;
using EVDAFEN;

public class LoadingOverlay {

	protected LoadingOverlayBehaviour _rootObject;

	private static LoadingOverlay _instance;	
	/// <summary>
	/// Starts true so the Hide call in Init actually reaches the root, because Hide returns early
	/// when not showing.
	/// </summary>
	protected bool _isShowing = true;
    	
	public LoadingOverlay()
	{
	}

	public void Init(LoadingOverlayBehaviour pRootObject)
	{
		Debug.Log( "Loading overlay awakened OK" );

		// Setup internal variables
		_rootObject = pRootObject;

		// Force a hide
		Hide();
	}
	
	public bool IsVisible
	{
		get { return _isShowing; }
	}
  	
  	/// <summary>
  	/// While the overlay is already shown, a new call does not forward pMessageId, so the displayed
  	/// message stays the same. The flag is set even when no root exists.
  	/// </summary>
  	public void Show(string pMessageId)
	{
		if (!_isShowing)
		{
			if (_rootObject == null)
			{
				Debug.LogError("Can't locate loading overlay root");
			}
			else
			{
              _rootObject.Show(pMessageId);
			}
		}
		
		_isShowing = true;
  	}
	
  	public void Hide()
	{
		if (!_isShowing)
		{
				return;
		}
		
		HideGameObjects();
		_isShowing = false;	
  	}

	private void HideGameObjects()
	{
		if (_rootObject != null)
		{
          _rootObject.Hide();
		}
	}

  	public static LoadingOverlay Instance
	{
    	get
		{
		  if ( _instance == null )
		  {
		  	_instance = new LoadingOverlay();
		  }
		  return _instance;
		}
	}

}
