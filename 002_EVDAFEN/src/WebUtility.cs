using UnityEngine;

/// <summary>
/// Opens web pages for the game.
/// </summary>
public static class WebUtility
{
	/// <summary>
	/// Opens the page in the device's browser.
	/// </summary>
	/// <param name="pUrl">The page.</param>
	/// <param name="pExternal">True to leave the game for the browser. This build has no page
	/// view of its own, so the browser opens either way.</param>
	public static void OpenURL(string pUrl, bool pExternal)
	{
		Application.OpenURL(pUrl);
	}
}
