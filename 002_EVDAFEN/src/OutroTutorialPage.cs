/*
 * Tutorial page that shows the floors, speaks its line, freezes jumping and places the player on
 * the lowest living floor.
 */
using EVDAFEN;
using UnityEngine;

public class OutroTutorialPage : TutorialPage
{
	public override void OnEntered()
	{
		Menu.ShowFloors();
		Menu.TalkingHead.Speak(LanguageManager.Instance.GetText("tu_tutorial_5" + PostFix));
		Menu.GameContext.Player.Movement.IsJumpFrozen = true;
		Menu.GameContext.Player.Movement.PlaceOnFloor(Menu.GameContext.GetLowestLivingFloor());
	}

}
