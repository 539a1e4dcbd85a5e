/*
 * Tutorial page that has the talking head speak its line and places the player on the lowest
 * living floor with jumping allowed. A scripted tilt curve then drives the player's controller
 * while the on-screen tilting device follows it.
 */
using EVDAFEN;
using UnityEngine;

public class HighJumpTutorialPage : TutorialPage
{
	public AnimationCurve SimulationInput;
	public float SimulationTime;
	
	public override void OnEntered()
	{
		Menu.TalkingHead.Speak(LanguageManager.Instance.GetText("tu_tutorial_4" + PostFix));
		Menu.GameContext.Player.Movement.PlaceOnFloor(Menu.GameContext.GetLowestLivingFloor());
		Menu.GameContext.Player.Movement.IsJumpFrozen = false;
		
		Menu.GameContext.Player.Controller.SimulateInput(SimulationInput, SimulationTime);
		
		Menu.TiltingDevice.Show();
		Menu.TiltingDevice.FollowController(Menu.GameContext.Player.Controller);
	}
	
	public override void OnLeft()
	{
		// Stops the simulated input and hides the device; hiding also makes the device stop
		// following the controller.
		Menu.GameContext.Player.Controller.StopSimulatingInput();
		Menu.TiltingDevice.Hide();
	}
}
