/*
 * Turns a GameObject into a clickable tab that swaps between a small and a large look. Awake adds
 * a tk2dButton that sends "OnTabPressed" to this object, which raises Pressed. IsActive shows the
 * large button at depth 0 when active, and the small one at the original depth when not.
 */
using System;

using UnityEngine;

public class TabButton :
    MonoBehaviour
{
    public event Action<TabButton> Pressed;

    public Camera       Camera;
    public AudioClip    ClickSound;
    public GameObject   SmallButton;
    public GameObject   LargeButton;

    protected float _baseDepth = 0.0f;
    protected bool _isActive = false;
    public bool IsActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            _isActive = value;
            if(_isActive)
            {
                SmallButton.SetActive(false);
                LargeButton.SetActive(true);
                // The active tab is pulled to depth 0; an inactive one goes back to the z it had
                // at Awake.
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0.0f);
            }
            else
            {
                SmallButton.SetActive(true);
                LargeButton.SetActive(false);
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _baseDepth);
            }
        }
    }

    protected void Awake()
    {
        SmallButton.SetActive(true);
        LargeButton.SetActive(false);
        // The base depth must be read before IsActive is set, since the setter overwrites z.
        this._baseDepth = transform.localPosition.z;
        this.IsActive = false;
        SetupButton();
    }

    protected void SetupButton()
    {
        tk2dButton button = gameObject.AddComponent<tk2dButton>();
        button.viewCamera = Camera;
        button.scaleTime = 0.0f;
        button.targetScale = 1.0f;
        button.buttonPressedSprite = string.Empty;
        button.buttonUpSprite = string.Empty;
        button.buttonDownSprite = string.Empty;
        button.targetObject = this.gameObject;
        button.buttonDownSound = this.ClickSound;
        // The button finds its handler by this name string, so renaming OnTabPressed breaks the
        // tab.
        button.messageName = "OnTabPressed";
    }

    protected void OnTabPressed()
    {
        if (Pressed != null)
        {
            Pressed(this);
        }
    }
}
