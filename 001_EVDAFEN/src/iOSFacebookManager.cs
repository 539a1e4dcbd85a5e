/*
 * Fills in FacebookManager for a platform where it is not supported. Initialize and the login and
 * post hooks throw NotSupportedException, and the remaining members do nothing. SubmitAction and
 * Authorize both call NeedsToLogin first, so every post, dialog or authorization request on this
 * class ends in that exception. CanUseNativeComposer is always false. FacebookManager.Instance
 * creates the Android class, so this class is used only when constructed directly.
 */
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;
using System;

namespace EVDAFEN
{
public class iOSFacebookManager : FacebookManager
{
	protected Action<object>	_graphRequestCallback;
    protected Action			_reauthorizeCallback;
    protected string			_appSecret;
    protected string			_appId;
    
    //============================================================
    #region Properties

    public override bool	CanUseNativeComposer
	{
		get{ return false; }
	}

	#endregion

    //============================================================
    #region Public

    public override void ShowNativeComposer(string pText)
	{
	}

	//------------------------------------------------------------

	public override void ShowNativeComposer(string pText, string pImagePath, string pLinkURL)
	{
	}

	//------------------------------------------------------------

	public override void Initialize(string pAppId, string pAppSecret)
    {
        throw new NotSupportedException("This manager is not supported on this platform");
    }

    //------------------------------------------------------------

    public override void GraphRequest(string pPath, string pMethod, Action<object> pCallback)
	{
	}

	//------------------------------------------------------------

	public override void GraphRequest(string pPath, string pMethod, Dictionary<string, object> pArguments, Action<object> pCallback)
	{
	}

	//------------------------------------------------------------

	public override void GetScore(string pUserID, Action<object> pOnComplete)
	{
	}

	//------------------------------------------------------------

	public override void SubmitScore(string pUserID, int pScore)
	{
	}

	//------------------------------------------------------------

	public override void ReauthorizeWithPermissions(string[] pPermissions, Action pOnComplete)
	{
	}

	#endregion

    //============================================================
    #region Internal

    protected override bool NeedsToLogin()
    {
        // Throwing here also makes the inherited IsAuthorized property throw, since that property
        // reads NeedsToLogin.
        throw new NotSupportedException("This manager is not supported on this platform");
    }

    protected override void TryLogin()
    {
        throw new NotSupportedException("This manager is not supported on this platform");
    }
    protected override void TryPost(PendingAction pAction)
    {
        throw new NotSupportedException("This manager is not supported on this platform");
    }
    
    #endregion
}
}
