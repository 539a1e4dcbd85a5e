/*
 * Drives a plain collectible coin. Its type picks a CoinDefinition that sets its value, sound and
 * idle clip, and taking it credits that value to the player's collector. Unlike powerups, it never
 * times out in the base update. Instead, an optional vanish timer makes it blink and then removes
 * it. AttractTowards lets a magnet pull it in at growing speed, which pauses that countdown. The
 * pull is dropped once the coin can no longer be taken.
 */
using System;
using UnityEngine;

public sealed class CoinPickup : Pickup
{
    public TrailRenderer MagnetAttractTrail;
    public CoinDefinition[] Definitions;

    private CoinDefinition _definition;
    private Transform _attractTarget;
    private float _attractAcceleration = 120;
    private float _attractSpeed;
    /// <summary>
    /// Seconds left before the coin disappears on its own; zero or below means there is no
    /// countdown.
    /// </summary>
    private float _vanishTimer;

    private tk2dAnimatedSprite _sprite;

    public CoinDefinition Definition
    {
        get { return _definition; }
    }

    private void Awake()
    {
        base.Awake();

        _collisionRadius = 1.0f;
    }

    protected override void OnPickup(Player pTakingPlayer)
    {
        int value = _definition.Value;

        PlayPickupSoundFrom(_definition.PickupSounds);
        pTakingPlayer.PickupCollector.OnCoinCollected(value);

        GetSprite().animationSpeed = 1.0f;
        GetSprite().Stop();

        HideMagnetEffect();
    }

    public void ResetAndPlace(GameContext pContext, Vector2 pPosition, Transform pParent, CoinType pType)
    {
        // The first definition whose type matches wins; with no match, the previous definition
        // stays in place.
        foreach (CoinDefinition d in Definitions)
        {
            if (d.Type == pType)
            {
                _definition = d;
                break;
            }
        }

        // Placement clears any countdown, so VanishAfterSeconds must be called after this to take
        // effect.
        _vanishTimer = 0.0f;

        GetSprite().Play();

        ResetAndPlace(pContext, pPosition, pParent);
    }

    public void VanishAfterSeconds(float pTime)
    {
        _vanishTimer = pTime;
    }

    public override int GetLevel()
    {
        return 1;
    }

    protected override void OnRestart()
    {
        _attractTarget = null;
        _attractSpeed = 0.0f;

        HideMagnetEffect();

        tk2dAnimatedSprite sprite = GetSprite();
        if (sprite != null && _definition != null)
        {
            Vector3 pos = transform.localPosition;
            int clipId = sprite.GetClipIdByName(Definition.Clip);
            float clipDuration = sprite.anim.clips[clipId].frames.Length / sprite.anim.clips[clipId].fps;
            // Offsets the clip start by position so neighbouring coins animate out of step; C# %
            // keeps the dividend's sign, so the loop wraps negatives. Example: a 16-frame clip at
            // 8 fps lasts 2 s, and at (10, 2) the offset is (0.066 − 0.33) % 2 = −0.264, wrapped
            // to 1.736.
            float offset = (pos.y * 0.033f - pos.x * 0.033f) % clipDuration;
            while (offset < 0.0f)
            {
                offset += clipDuration;
            }
            sprite.Play(clipId, offset);
        }
    }

    public override bool IsPowerup
    {
        get
        {
            return false;
        }
    }

    new private void Start()
    {
        base.Start();

        OnRestart();
    }

    new private void Update()
    {
        base.Update();

        if (CanBeTaken == true)
        {
            if (_attractTarget != null)
            {
                // Speed grows linearly while attracted, and each step is capped at the remaining
                // distance so the coin lands on the target instead of overshooting.
                _attractSpeed += Time.deltaTime * _attractAcceleration;
                Vector3 dir = _attractTarget.position - _myTransform.position;
                _myTransform.position += dir.normalized * Mathf.Min(dir.magnitude, _attractSpeed * Time.deltaTime);
            }
            else if (_vanishTimer > 0.0f)
            {
                _vanishTimer -= Time.deltaTime;
                if (_vanishTimer < 0.0f)
                {
                    _hasBeenTaken = true;
                    _myTransform.position = new Vector3(1000.0f, 0.0f, 0.0f);
                }
                else
                {
                    // In the last 1.5 s the renderer toggles about every 1/15 s of real time,
                    // regardless of time scale.
                    renderer.enabled = _vanishTimer > 1.5f || (((int)(Time.realtimeSinceStartup * 15.0f)) & 0x01) != 0;
                }
            }
        }
        else
        {
            _attractTarget = null;
        }
    }

    public bool IsAttracting
    {
        get
        {
            return _attractTarget != null;
        }
    }

    public void AttractTowards(Transform pTarget, float pAttractAcceleration)
    {
        // Repeated calls with the same target keep the built-up speed; only a new target restarts
        // it from zero.
        if (_attractTarget != pTarget && CanBeTaken == true)
        {
            _attractTarget = pTarget;
            _attractSpeed = 0.0f;
            _attractAcceleration = pAttractAcceleration;
            // The blink stops while attracted, so a coin blinked out is shown again.
            renderer.enabled = true;

            if (MagnetAttractTrail != null)
            {
                MagnetAttractTrail.time = 0.3f;
                MagnetAttractTrail.GetComponent<ParticleSystem>().enableEmission = true;
            }
            GetComponent<tk2dAnimatedSprite>().animationSpeed = 3.0f;
        }
    }

    private void HideMagnetEffect()
    {
        if (MagnetAttractTrail != null)
        {
            MagnetAttractTrail.time = 0.0f;
            MagnetAttractTrail.GetComponent<ParticleSystem>().enableEmission = false;
        }
    }

    private tk2dAnimatedSprite GetSprite()
    {
        if (_sprite == null)
        {
            _sprite = gameObject.GetComponent<tk2dAnimatedSprite>();
        }
        return _sprite;
    }
}
