/*
 * Tutorial page that speaks its line and places the player on the lowest living floor with jumping
 * allowed. A scripted tilt curve then drives the controller while the on-screen device follows it.
 */
using EVDAFEN;
using UnityEngine;

public class TiltingTutorialPage : TutorialPage
{
	public AnimationCurve SimulationInput;
	public float SimulationTime;
	
	public override void OnEntered()
	{
		Menu.TalkingHead.Speak(LanguageManager.Instance.GetText("tu_tutorial_3" + PostFix));
		Menu.GameContext.Player.Movement.PlaceOnFloor(Menu.GameContext.GetLowestLivingFloor());
		Menu.GameContext.Player.Movement.IsJumpFrozen = false;
		
		Menu.GameContext.Player.Controller.SimulateInput(SimulationInput, SimulationTime);
		
		Menu.TiltingDevice.Show();
		Menu.TiltingDevice.FollowController(Menu.GameContext.Player.Controller);
	}
	
	public override void OnLeft()
	{
		// Ends the simulated input and hides the device, which also drops the controller it was
		// following.
		Menu.GameContext.Player.Controller.StopSimulatingInput();
		Menu.TiltingDevice.Hide();
	}
}
