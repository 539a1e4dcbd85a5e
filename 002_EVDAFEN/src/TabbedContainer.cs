/*
 * Shows one TabPage at a time to match TabStrip.ActiveTabIndex. Pages that are not active are
 * moved 100 units along x instead of being disabled. Tab presses and calls to SwitchToPage both
 * end in SwitchToPage, which moves the pages and then calls the new page's OnSwitchedTo.
 */
using UnityEngine;

public class TabbedContainer :
    MonoBehaviour
{
    public TabStrip                     TabStrip;
    public TabPage[]                    TabPages;

    private bool                        _isSwitchingPage;

    protected void Start()
    {
        this.TabStrip.ActiveTabIndexChanged += OnActiveTabIndexChanged;
        UpdateVisiblePage();
    }

    public void OnShow()
    {
        this.TabPages[this.TabStrip.ActiveTabIndex].OnSwitchedTo();
        this.UpdateVisiblePage();
    }

    public void OnHide()
    {
    }

    protected void Update()
    {
    }

    public void SwitchToPage(int pPageIndex)
    {
        // The flag keeps the change event raised by this set from calling SwitchToPage again. When
        // the index is unchanged, no event fires and the page is still refreshed below.
        _isSwitchingPage = true;
        this.TabStrip.ActiveTabIndex = pPageIndex;
        _isSwitchingPage = false;
        this.UpdateVisiblePage();
        TabPages[pPageIndex].OnSwitchedTo();
    }

    protected void OnActiveTabIndexChanged(int pPageIndex)
    {
        // A change made by SwitchToPage itself is switched to there.
        if(!_isSwitchingPage)
        {
            SwitchToPage(pPageIndex);
        }
    }

    protected void UpdateVisiblePage()
    {
        for(int i = 0; i < this.TabPages.Length; ++i)
        {
            TabPage page = this.TabPages[i];
            if(this.TabStrip.ActiveTabIndex == i)
            {
                page.transform.localPosition = Vector3.zero;
            }
            else
            {
                // Inactive pages stay enabled and are only moved 100 units along x.
                page.transform.localPosition = new Vector3(100.0f, 0.0f, 0.0f);
            }
        }
    }
}
