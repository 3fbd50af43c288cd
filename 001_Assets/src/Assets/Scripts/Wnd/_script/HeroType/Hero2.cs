/*
 * Hero variant whose two weapon sprites spin in opposite directions while animating. StartAnimate
 * sets the flag that Update uses to rotate them and plays the body tween. StopAnimate clears the
 * flag, halts the body tween at its start position and zeroes both rotations.
 */
using UnityEngine;
using TELRELIN.GameLogic;
using System.Collections.Generic;
using System.Linq;

public class Hero2 : MainHero
{
    public UISprite m_WeaponInner;
    public UISprite m_WeaponOuter;
    public TweenPosition m_TweenHero;

    bool bRotate;
    List<UISprite> m_AllSprites = new List<UISprite>();

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (bRotate)
        {
            // Turns 0.1 degree per frame, so speed follows the frame rate: 6 degrees per second at
            // 60 fps.
            m_WeaponInner.transform.Rotate(new Vector3(0, 0, 0.1f));
            m_WeaponOuter.transform.Rotate(new Vector3(0, 0, -0.1f));
        }
    }

    public override void StartAnimate()
    {
        bRotate = true;

        m_TweenHero.Play(true);
    }

    public override void StopAnimate()
    {
        bRotate = false;

        m_TweenHero.enabled = false;
        m_TweenHero.Reset();
        m_TweenHero.transform.localPosition = m_TweenHero.from;

        // Restores both weapon parts to the unrotated pose so the next start begins from zero.
        m_WeaponInner.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_WeaponOuter.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public override void ChangePicColor(Color color)
    {
        if (m_AllSprites.Count == 0)
        {
            // Cached on first use, including inactive children; an empty result triggers a new
            // search each call.
            m_AllSprites = GetComponentsInChildren<UISprite>(true).ToList();
        }
        foreach (UISprite s in m_AllSprites)
        {
            s.color = color;
        }
    }
}
