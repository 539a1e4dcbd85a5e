using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The typed commands, one a line. Time stands still between commands; only wait, and the frames
/// that back, touch and a swipe take, run the loop.
///   wait S                  run S seconds of frames
///   press NAME              press the native alert's button labelled NAME; else the button on the
///                           object NAME on screen, or else the one showing NAME (the active menu
///                           state's first, then the scene's); else send NAME to the active menu
///                           state as its button would
///   tilt X                  tilt the device, -1 (left) to 1 (right)
///   touch left|right|none   hold a finger on that half of the screen, or lift it
///   touch up|down           swipe up (or down) the middle of the screen, a quarter of a second
///   back                    the Back key, held for one frame
///   background, foreground  the app is paused, or resumed
///   show                    print the active menu state and each visible text, and a native alert
///   quit                    the app quits
/// </summary>
public static class Commands
{
	/// <summary>
	/// Menus park what they hide at least this far sideways from the interface camera.
	/// </summary>
	private const float OffScreenDistance = 50f;
	private const float OffScreenHeight = 16f;

	/// <summary>
	/// Frames a swipe takes: a quarter of a second.
	/// </summary>
	private const int SwipeFrames = 15;

	private static Touch? _heldTouch;

	/// <summary>
	/// Runs one command line; EngineHost.QuitRequested tells when the app has quit.
	/// </summary>
	public static void Execute(string pLine)
	{
		string[] words = pLine.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		float number;
		switch (words[0])
		{
			case "wait":
				if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					EngineHost.Run(number);
					return;
				}
				break;
			case "press":
				Press(argument);
				return;
			case "tilt":
				if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					Input.acceleration = new Vector3(Mathf.Clamp(number, -1f, 1f), 0f, 0f);
					return;
				}
				break;
			case "touch":
				if (argument == "left" || argument == "right" || argument == "none")
				{
					Touch(argument);
					return;
				}
				if (argument == "up" || argument == "down")
				{
					Swipe(argument == "up");
					return;
				}
				break;
			case "back":
				EngineHost.SetKey(KeyCode.Escape, true);
				EngineHost.Step();
				EngineHost.SetKey(KeyCode.Escape, false);
				return;
			case "background":
				EngineHost.SetApplicationPaused(true);
				return;
			case "foreground":
				EngineHost.SetApplicationPaused(false);
				return;
			case "show":
				Show();
				return;
			case "quit":
				EngineHost.Quit();
				return;
		}
		Console.WriteLine("Unknown command: " + pLine.Trim());
	}

	private static MenuState ActiveMenuState()
	{
		foreach (GameObject sceneObject in EngineHost.SceneObjects)
		{
			MenuStateCollection collection = sceneObject.GetComponent<MenuStateCollection>();
			if (collection != null)
			{
				return collection.ActiveState;
			}
		}
		return null;
	}

	private static void Press(string pName)
	{
		string[] alertButtons = EtceteraAndroid.PendingAlertButtons;
		if (alertButtons != null && alertButtons.Contains(pName))
		{
			EtceteraAndroid.PressAlertButton(pName);
			return;
		}

		MenuState state = ActiveMenuState();
		IEnumerable<tk2dButton> stateButtons = state != null ? state.GetComponentsInChildren<tk2dButton>() : new tk2dButton[0];
		IEnumerable<tk2dButton> sceneButtons = EngineHost.SceneObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<tk2dButton>());
		GameObject interfaceCamera = GameObject.Find("_Interface Camera");
		List<tk2dButton> buttons = stateButtons.Concat(sceneButtons).Where(b => b.enabled && IsOnScreen(b.gameObject, interfaceCamera)).ToList();
		tk2dButton button = buttons.FirstOrDefault(b => b.name == pName) ?? buttons.FirstOrDefault(b => Shows(b, pName));
		if (button != null)
		{
			button.Press();
		}
		else if (state != null)
		{
			state.SendMessage(pName);
		}
		else
		{
			Console.WriteLine("Nothing to press: " + pName);
		}
	}

	/// <summary>
	/// Copies of one prefab share their object's name, so a button is also known by what it shows:
	/// the text, or the sprite, of an active part of it (case aside).
	/// </summary>
	private static bool Shows(tk2dButton pButton, string pName)
	{
		foreach (tk2dTextMesh text in pButton.GetComponentsInChildren<tk2dTextMesh>())
		{
			if (string.Equals(ShownText(text), pName, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		foreach (tk2dBaseSprite sprite in pButton.GetComponentsInChildren<tk2dBaseSprite>())
		{
			if (string.Equals(SpriteName(sprite), pName, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The name of the sprite shown, or null when its collection has none by its id.
	/// </summary>
	private static string SpriteName(tk2dBaseSprite pSprite)
	{
		tk2dSpriteCollectionData collection = pSprite.collection;
		return collection != null && pSprite.spriteId >= 0 && pSprite.spriteId < collection.spriteDefinitions.Length
			? collection.spriteDefinitions[pSprite.spriteId].name : null;
	}

	/// <summary>
	/// Active, not scaled to nothing and not parked sideways, above or below the camera (while there
	/// is one): what can be seen, and tapped.
	/// </summary>
	private static bool IsOnScreen(GameObject pObject, GameObject pCamera)
	{
		Vector3 scale = pObject.transform.lossyScale;
		return pObject.activeInHierarchy && scale.x != 0f && scale.y != 0f
			&& (pCamera == null || (Mathf.Abs(pObject.transform.position.x - pCamera.transform.position.x) <= OffScreenDistance
				&& Mathf.Abs(pObject.transform.position.y - pCamera.transform.position.y) < OffScreenHeight));
	}

	private static string Rgb(Color pColor)
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:0.00} {1:0.00} {2:0.00})", pColor.r, pColor.g, pColor.b);
	}

	private static string ShownText(tk2dTextMesh pText)
	{
		return (pText.text ?? string.Empty).Replace('\n', ' ').Trim();
	}

	/// <summary>
	/// A new finger touches down for one frame, then stays held; the held one lifts first.
	/// </summary>
	private static void Touch(string pSide)
	{
		List<Touch> touches = new List<Touch>();
		int finger = 0;
		if (_heldTouch.HasValue)
		{
			finger = _heldTouch.Value.fingerId + 1;
			touches.Add(new Touch(_heldTouch.Value.fingerId, _heldTouch.Value.position, TouchPhase.Ended));
			_heldTouch = null;
		}
		Vector2 position = new Vector2(Screen.width * (pSide == "left" ? 0.25f : 0.75f), Screen.height * 0.5f);
		if (pSide != "none")
		{
			touches.Add(new Touch(finger, position, TouchPhase.Began));
			_heldTouch = new Touch(finger, position, TouchPhase.Stationary);
		}

		EngineHost.SetTouches(touches.ToArray());
		EngineHost.Step();
		if (_heldTouch.HasValue)
		{
			EngineHost.SetTouches(_heldTouch.Value);
		}
		else
		{
			EngineHost.SetTouches();
		}
	}

	/// <summary>
	/// A finger goes down near one end of the screen's middle, slides to the other end over
	/// SwipeFrames frames and lifts: a drag, which scrolls what is draggable. A held finger lifts
	/// first.
	/// </summary>
	private static void Swipe(bool pUp)
	{
		if (_heldTouch.HasValue)
		{
			Touch("none");
		}
		float from = Screen.height * (pUp ? 0.1f : 0.9f);
		float to = Screen.height * (pUp ? 0.9f : 0.1f);
		for (int frame = 0; frame <= SwipeFrames; frame++)
		{
			TouchPhase phase = frame == 0 ? TouchPhase.Began : (frame == SwipeFrames ? TouchPhase.Ended : TouchPhase.Moved);
			Vector2 position = new Vector2(Screen.width * 0.5f, Mathf.Lerp(from, to, (float)frame / SwipeFrames));
			EngineHost.SetTouches(new Touch(0, position, phase));
			EngineHost.Step();
		}
		EngineHost.SetTouches();
	}

	/// <summary>
	/// The active menu state's name, then every text that shows something and every player figure
	/// (its hat and colours), in scene order, each on one line: its object active, not hidden, not
	/// scaled to nothing and not parked sideways off the interface camera (or, in the level and for
	/// the player, off the game's camera).
	/// </summary>
	private static void Show()
	{
		MenuState state = ActiveMenuState();
		Console.WriteLine("state: " + (state != null ? state.Name : "(none)"));
		GameObject interfaceCamera = GameObject.Find("_Interface Camera");
		GameObject gameCamera = GameObject.Find("TrackingCamera");
		foreach (GameObject sceneObject in EngineHost.SceneObjects)
		{
			// What is in the level (the floors' signs) and the player are seen through the game's camera.
			Transform root = sceneObject.transform.root;
			GameObject camera = root.GetComponent<LevelGenerator>() != null || root.GetComponent<Player>() != null ? gameCamera : interfaceCamera;
			if (!IsOnScreen(sceneObject, camera) || (sceneObject.renderer != null && !sceneObject.renderer.enabled))
			{
				continue;
			}
			foreach (tk2dTextMesh text in sceneObject.GetComponents<tk2dTextMesh>())
			{
				if (text.enabled && ShownText(text).Length > 0)
				{
					Console.WriteLine("  " + ShownText(text));
				}
			}
			// Nothing is drawn, so a figure is told: its hat and the colours it is drawn in.
			foreach (PlayerBodySprite figure in sceneObject.GetComponents<PlayerBodySprite>())
			{
				Console.WriteLine("  figure: hat " + (figure.Hat.gameObject.activeSelf ? SpriteName(figure.Hat) : "none") + ", skin "
					+ Rgb(figure.Body.color) + ", shirt " + Rgb(figure.Shirt.color) + ", pants " + Rgb(figure.Pants.color));
			}
		}
		if (EtceteraAndroid.PendingAlertButtons != null)
		{
			Console.WriteLine("alert: " + EtceteraAndroid.PendingAlertTitle + " | " + EtceteraAndroid.PendingAlertMessage
				+ " | " + string.Join(" | ", EtceteraAndroid.PendingAlertButtons.Select(b => "[" + b + "]")));
		}
	}
}
