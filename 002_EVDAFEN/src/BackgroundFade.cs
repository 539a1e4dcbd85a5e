/*
 * Fades a background between two alpha values and passes each visibility change on to the
 * BackgroundFade components beneath it. The alpha is applied to sprite colours, a 3D material
 * colour and an optional gradient. IsVisible jumps straight to the target alpha. ShouldBeVisible
 * starts a tween, and Update samples that tween every frame until it stops. Both paths end in
 * AlphaChanged, which stores the alpha so a later fade starts from wherever the last one left off.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundFade : MonoBehaviour
{
    public float FadedInAlpha = 1f;
    public float FadedOutAlpha;
    public float FadeTime = .5f;
    public bool VisibleByDefault = true;

    private bool _visible = true;

    private float _currentAlpha;
    private tk2dSprite[] _sprites;
    private GradientFade _gradientFade;
    private List<BackgroundFade> _children;
    private EVDAFEN.ScalarTweener _alphaTweener = new EVDAFEN.ScalarTweener() { TimescaleIndependent = true };

    protected void Awake ()
    {
        // GetComponentsInChildren also returns this object's own component, so the loop below
        // removes it; left in, setting visibility would call itself again without end.
        _children = new List<BackgroundFade>(GetComponentsInChildren<BackgroundFade>());

        // Remove self from children
        for (int i = _children.Count - 1; i >= 0; i--)
        {
            if (_children[i] == this)
            {
                _children.RemoveAt(i);
            }
        }

        _sprites = GetComponents<tk2dSprite>();
        _gradientFade = GetComponent<GradientFade>();

        if (_sprites == null)
        {
            Debug.LogError("Can't find sprite component for BackgroundFade");
        }
    }

    protected void Start () {
		// Uses the instant path, so the first frame already shows the default alpha with no fade.
		IsVisible = VisibleByDefault;
	}

	protected void Update () {
		if (_alphaTweener.IsRunning)
        {
            _alphaTweener.Update();
            AlphaChanged(_alphaTweener.Value);
        }
	}
	
	public bool IsVisible {
        get {
            return _visible;
        }
        set {
            _visible = value;

            if (value)
            {
                AlphaChanged(FadedInAlpha);
            }
            else
            {
                AlphaChanged(FadedOutAlpha);
            }

            // Stop any running tweens to "insta-visible/invisible" this
            _alphaTweener.Stop();

            if (_children != null)
	            foreach (BackgroundFade fade in _children)
	                fade.IsVisible = _visible;
        }
	}

    public bool ShouldBeVisible {
        get {
            return _visible;
        }
        set {
            // The flag flips as the fade starts, so reversing mid-fade restarts from the current
            // alpha: a fade from 0 to 1 reversed at 0.4 tweens from 0.4 back to FadedOutAlpha.
            if (_visible != value) {
                _visible = value;

                _alphaTweener.Start(_currentAlpha, value ? FadedInAlpha : FadedOutAlpha, FadeTime);

                if (_children != null)
                    foreach (BackgroundFade fade in _children)
                        fade.ShouldBeVisible = _visible;
            }
        }
    }

    protected void AlphaChanged(float pValue)
    {
        _currentAlpha = pValue;

        if (_sprites != null) {
            foreach (tk2dSprite sprite in _sprites) {
                sprite.color = new Color(sprite.color.r,
                            sprite.color.g,
                            sprite.color.b,
                            pValue);
            }
        }

        // 3D Background
        if (renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.HasProperty("_Color"))
        {
            // Writing renderer.material gives this renderer its own material instance, so other
            // objects using the shared material keep their colour; at alpha 0 the renderer is also
            // switched off.
            renderer.material.color = new Color(renderer.material.color.r,
			                                     renderer.material.color.g,
			                                     renderer.material.color.b,
			                                     pValue);

            renderer.enabled = pValue > 0f;
        }

        if (_gradientFade != null)
        {
            _gradientFade.Alpha = pValue;
        }
    }
}
