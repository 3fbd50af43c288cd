/*
 * Weapon-sway and body-tween animation for one hero type, driven through MainHero overrides. Init
 * creates the weapon rotation tween if none was assigned. StartAnimate enables it along with two
 * sprite animations and the hero tween. StopAnimate disables all of them and returns the body to
 * its tween start.
 */
using UnityEngine;
using TELRELIN.GameLogic;
using System.Collections.Generic;
using System.Linq;

public class Hero1 : MainHero
{
    public TweenRotation m_TweenWeapon;
    public GameObject m_Weapon;
    public UISpriteAnimation m_Anisp1;
    public UISpriteAnimation m_Anisp2;
    public TweenPosition m_TweenHero;

    /// <summary>
    /// Filled on the first ChangePicColor call and reused afterwards.
    /// </summary>
    List<UISprite> m_AllSprites = new List<UISprite>();

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Init()
    {
        // A tween assigned in the prefab is kept unchanged; StartAnimate and StopAnimate still
        // work if it stays null.
        if (m_TweenWeapon == null)
        {
            m_TweenWeapon = m_Weapon.AddComponent<TweenRotation>();
            m_TweenWeapon.enabled = false;
            m_TweenWeapon.method = UITweener.Method.EaseInOut;
            m_TweenWeapon.style = UITweener.Style.PingPong;
            m_TweenWeapon.delay = 0.0f;
            m_TweenWeapon.duration = 0.8f;
            m_TweenWeapon.from = new Vector3(0.0f, 0.0f, 0.0f);
            // Rocks the weapon between 0 and −5 degrees about z, 0.8 s per leg, in both
            // directions.
            m_TweenWeapon.to = new Vector3(0.0f, 0.0f, -5.0f);
            m_TweenWeapon.Reset();
        }
    }

    public override void StartAnimate()
    {
        if (m_TweenWeapon != null)
            m_TweenWeapon.enabled = true;

        m_Anisp1.enabled = true;
        m_Anisp2.enabled = true;

        m_TweenHero.Play(true);
    }

    public override void StopAnimate()
    {
        if (m_TweenWeapon != null)
        {
            m_TweenWeapon.enabled = false;
            m_TweenWeapon.Reset();
        }

        m_Anisp1.enabled = false;
        m_Anisp2.enabled = false;


        m_TweenHero.enabled = false;
        m_TweenHero.Reset();
        // Puts the hero back at the tween's start position so the idle pose matches where the
        // animation begins.
        m_TweenHero.transform.localPosition = m_TweenHero.from;
    }

    public override void ChangePicColor(Color color)
    {
        // Searches include inactive children; if none are found, the search runs again on the next
        // call.
        if (m_AllSprites.Count == 0)
        {
            m_AllSprites = GetComponentsInChildren<UISprite>(true).ToList();
        }
        foreach (UISprite s in m_AllSprites)
        {
            s.color = color;
        }
    }
}
