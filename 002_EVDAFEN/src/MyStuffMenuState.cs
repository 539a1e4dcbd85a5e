/*
 * Shop screen with tabbed pages. Entering with an integer parameter selects that tab and resets
 * scroll offsets. The tabs are shown 0.1 s later, and a timed metrics event starts that LeaveState
 * ends. Back returns to the previous state, going through StuntCashin first when stunts were
 * completed.
 */
using UnityEngine;
using EVDAFEN;

public class MyStuffMenuState : MenuState
{
	/// <summary>
	/// Index of the coin tab, used by OnCoinCounterClicked and SwitchTo.Store.
	/// </summary>
	public const int CoinTabPageIndex = 3;
	/// <summary>Tab pages that other states open by index: the boosters page is the first tab.</summary>
	public enum SwitchTo { Booster = 0, Store = CoinTabPageIndex }

	public TabbedContainer TabbedContainer;
	public StuntManager StuntManager;

	public override void EnterState(object pExtraParameter)
	{
		if (pExtraParameter != null)
		{
			// A parameter that is not an int leaves page null and falls back to tab 0. A null
			// parameter skips this block, so the current tab and offsets are kept.
			int? page = pExtraParameter as int?;
			this.TabbedContainer.SwitchToPage(page.HasValue ? page.Value : 0);
			this.ResetAllDraggableOffset();
		}

		this.Invoke("ShowStuff", 0.1f);
		
		IcyTowerMetrics.BeginTimedEvent("Shop_Visited");

		this.Invoke("OnEnteredState", TweenInBistates());
	}
	
	private void ResetAllDraggableOffset()
	{
		foreach(DraggableContainer container in gameObject.GetComponentsInChildren<DraggableContainer>())
		{
			container.ResetOffset();
		}
	}

	public override void LeaveState()
	{
		TabbedContainer.OnHide();

		IcyTowerMetrics.EndTimedEvent("Shop_Visited");


		this.Invoke("OnLeftState", TweenOutBistates());
	}

	protected void OnBackButton()
	{
		this.StuntManager.LeftMyStuff();
		if (this.StuntManager.HasCompletedStunts)
		{
			// StuntCashin is given the previous state's name as NextState.
			this.MenuStateCollection.SwitchToState("StuntCashin", new PostGameParameters() { NextState = this.MenuStateCollection.PreviousStateName });
		}
		else
		{
			this.MenuStateCollection.SwitchToState(this.MenuStateCollection.PreviousStateName, null);
		}
	}

	private void ShowStuff()
	{
		TabbedContainer.OnShow();
	}

	private void OnCoinCounterClicked()
	{
		this.TabbedContainer.SwitchToPage(MyStuffMenuState.CoinTabPageIndex);
	}

	protected override void OnBack()
	{
		this.OnBackButton();
	}
}
