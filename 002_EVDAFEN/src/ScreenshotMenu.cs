/*
 * Debug camera and time controls for capturing shots during play: entering freezes time, disables
 * the tracking camera and records the camera position, and each button nudges the camera offset or
 * rotation by step (2) or changes Time.timeScale by 0.1. While this state is active, LateUpdate
 * places the camera at the recorded position plus the accumulated offset and sets its rotation
 * outright.
 */
using UnityEngine;

public class ScreenshotMenu : MenuState
{
  public GameContext GameContext;
  
  private Vector3 originalPosition;
  
  public Camera cam;
  private bool hidden = false;

  private Vector3 move;
  private Vector3 rotate;

  private float step = 2.0f;

  // Use this for initialization
  protected void Start ()
  {
  	base.Start();
  }

  public void Right()
  {
    // move is what LateUpdate applies each frame as an offset from originalPosition; the Translate
    // only holds until then.
    move.x += step;
    cam.transform.Translate(step, 0, 0);
  }

  public void Left()
  {
    move.x -= step;
    cam.transform.Translate(-step, 0, 0);
  }

  public void Up()
  {
    move.y += step;
    cam.transform.Translate(0, step, 0);
  }

  public void Down()
  {
    move.y -= step;
    cam.transform.Translate(0, -step, 0);
  }

  public void Back()
  {
    move.z -= step;
    cam.transform.Translate(0, 0, -step);
  }

  public void Forward()
  {
    move.z += step;
    cam.transform.Translate(0, 0, step);
  }

  public void RotateRight()
  {
    rotate.y += step;
  }

  public void RotateLeft()
  {
    rotate.y -= step;
  }

  public void RotateUp()
  {
    rotate.x -= step;
  }

  public void RotateDown()
  {
    rotate.x += step;
  }

  public void RotateForward()
  {
    rotate.z -= step;
  }

  public void RotateBack()
  {
    rotate.z += step;
  }

  /// <summary>
  /// Rotation is set absolutely, so a reset means zero angles, not the rotation at entry.
  /// </summary>
  public void ResetRotation()
  {
    rotate = Vector3.zero;
  }

  public void ResetPosition()
  {
    move = Vector3.zero;
  }

  public void ResetCamera()
  {
    ResetRotation();
    ResetPosition();
  }

  public void Faster()
  {
    Time.timeScale += 0.1f;
    GameContext.IsPaused = false;
  }
  
  public void Slower()
  {
    // Clamped at zero; reaching exactly zero also marks the game paused.
    Time.timeScale = Mathf.Max(0.0f, Time.timeScale - 0.1f);
    
    if(Time.timeScale == 0.0f)
    {
      GameContext.IsPaused = true;
    }
  }
  
  public void Stop()
  {
    Time.timeScale = 0.0f;
    GameContext.IsPaused = true;
  }

  public void Resume()
  {
    MenuStateCollection.SwitchToState("Game", GamePseudoMenuState.GameAction.Resume);
  }
  
  protected void LateUpdate()
  {
    base.LateUpdate();

  	if(MenuStateCollection.ActiveState == this)
  	{
  		cam.transform.position = originalPosition + move;
  		cam.transform.localEulerAngles = rotate;
  	}
  }
  
  public void Hide()
  {
    hidden = !hidden;
    EVDAFEN.GameObjectUtility.SetVisibleRecursively(transform, hidden == false);
  }

  /// <summary>
  /// Time stops before originalPosition is read, and the tracking camera is disabled so it stops
  /// moving the camera this menu controls.
  /// </summary>
  public override void EnterState(object pExtraParameter = null)
  {
    gameObject.SetActive(true);
    OnEnteredState();

    Time.timeScale = 0;
    GameContext.TrackingCamera.enabled = false;
    originalPosition = cam.transform.position;
  }
  
  /// <summary>
  /// Restores normal speed and the tracking camera; OnLeftState is scheduled on real time after the
  /// out tweens.
  /// </summary>
  public override void LeaveState()
  {
    Time.timeScale = 1;
    GameContext.TrackingCamera.enabled = true;
    
    this.InvokeRealtime("OnLeftState", TweenOutBistates());
  }
  
  protected override void OnBack()
  {
    Resume();
  }
}
