/*
 * Holds a row of TabButtons, keeps exactly the one at ActiveTabIndex in its active look, and
 * raises ActiveTabIndexChanged when that index changes. A press maps the button back to its index.
 */
using System;
using UnityEngine;

public class TabStrip : MonoBehaviour
{
    public TabButton[] Tabs;
    
    public event Action<int> ActiveTabIndexChanged;
    
    protected int _activeTabIndex = 0;
    public int ActiveTabIndex
    {
        get
        {
            return _activeTabIndex;
        }
        set
        {
            // Setting the same index does nothing, so pressing the tab that is already active
            // neither repositions tabs nor raises the event.
            if(_activeTabIndex != value)
            {
                _activeTabIndex = value;
                this.PositionTabs();
                if(this.ActiveTabIndexChanged != null)
                {
                    this.ActiveTabIndexChanged(this._activeTabIndex);
                }
            }
        }
    }

    void Start()
    {
        foreach (TabButton tab in Tabs)
        {
            tab.Pressed += OnTabPressed;
        }
        this.PositionTabs();
    }

    void Update()
    {
    }

    protected void PositionTabs()
    {
        int activeTab = this._activeTabIndex;
        for (int i = 0; i < Tabs.Length; i++)
        {
            Tabs[i].IsActive = (i == activeTab);
        }
    }

    protected void OnTabPressed(TabButton pButton)
    {
        for (int i = 0; i < Tabs.Length; i++)
        {
            // The button is found by reference; a button not in Tabs changes nothing.
            if (Tabs[i] == pButton)
            {
                this.ActiveTabIndex = i;
                break;
            }
        }
    }
}
