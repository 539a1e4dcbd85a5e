using EVDAFEN;
using UnityEngine;

/// <summary>
/// Any page that inherits this class can be displayed in the GUI, by TabbedContainer
/// </summary>
public class TabPage : MonoBehaviour
{
    // State Collection to pass into InventoryItem (for equipping) and for popups 
    // Must be exposed in Geo.prefab insetad on in the childrens'
    public MenuStateCollection              Menu;

    // To switch to other tabs
    public TabbedContainer                  TabbedContainer;

    // Particle effects to play when buying
    public ParticleSystem                   BuyParticles;
    // play this when successfully bought
    public AudioClip                        BuySoundEffect;
    // Play this when failing to equip because of lack of coins
    public AudioClip                        CantAffordSoundEffect;

    protected void ShowBuySuccessEffects(FoldoutListPanel pPanel)
    {
        if (BuyParticles != null)
        {
            // Particles go to the panel's x and half of OpenHeight below its y, keeping their own
            // z.
            BuyParticles.transform.position = new Vector3(pPanel.transform.position.x, pPanel.transform.position.y - (pPanel.OpenHeight * 0.5f), BuyParticles.transform.position.z);
            BuyParticles.Play();
            // The buy sound plays only when particles are assigned.
            Audio.Play(BuySoundEffect);
        }
        else
        {
            Debug.LogWarning("Particle effects missing");
        }
    }

    protected void ShowBuyFailedEffects(FoldoutListPanel pPanel)
    {
        Audio.Play(CantAffordSoundEffect);
    }

    public virtual void OnSwitchedTo()
    {
    }

    public virtual void OnSwitchedFrom()
    {
    }
}
