/*
 * Tutorial page that hides the floors, speaks its line and sets the player's position to
 * Vector3.zero.
 */
using EVDAFEN;
using UnityEngine;

public class IntroTutorialPage : TutorialPage
{
	public override void OnEntered()
	{
		Menu.HideFloors();
		Menu.TalkingHead.Speak(LanguageManager.Instance.GetText("tu_tutorial_1" + PostFix));
		Menu.GameContext.Player.Movement.Position = Vector3.zero;
	}
}
