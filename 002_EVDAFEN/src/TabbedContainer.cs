using UnityEngine;

public class TabbedContainer :
    MonoBehaviour
{
    public TabStrip                     TabStrip;
    public TabPage[]                    TabPages;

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
        this.TabStrip.ActiveTabIndex = pPageIndex;
        this.UpdateVisiblePage();
        TabPages[pPageIndex].OnSwitchedTo();
    }

    protected void OnActiveTabIndexChanged(int pPageIndex)
    {
        SwitchToPage(pPageIndex);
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
                page.transform.localPosition = new Vector3(100.0f, 0.0f, 0.0f);
            }
        }
    }
}
