/*
 * Tutorial page that speaks its line and places the player on the lowest living floor with jumping
 * allowed.
 */
using EVDAFEN;
using UnityEngine;

public class JumpingTutorialPage : TutorialPage
{
	public override void OnEntered()
	{
		Menu.TalkingHead.Speak(LanguageManager.Instance.GetText("tu_tutorial_2" + PostFix));
		Menu.GameContext.Player.Movement.PlaceOnFloor(Menu.GameContext.GetLowestLivingFloor());
		Menu.GameContext.Player.Movement.IsJumpFrozen = false;
	}

}
