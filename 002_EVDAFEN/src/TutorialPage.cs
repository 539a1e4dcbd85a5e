/*
 * Base for tutorial pages. Subclasses override OnEntered and OnLeft, and PostFix appends "_touch"
 * to text keys when the active profile uses touch control.
 */
using EVDAFEN;
using UnityEngine;

public class TutorialPage : MonoBehaviour
{
	public TutorialMenuState Menu;

	protected string PostFix { get { return PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl ? "_touch" : string.Empty; } }

	protected void Start()
	{
	}

	protected void Update()
	{
	}
	
	public virtual void OnEntered() {}
	public virtual void OnLeft() {}

}
