/*
 * Hero variant with four weapon pieces, two left and two right, each bobbing on its own position
 * tween while the body tween plays. Init builds any tween not assigned in the prefab from the
 * static origin and target points, with staggered delays so the pieces move one after another.
 * StartAnimate enables them and plays the body tween. StopAnimate disables and resets each one and
 * puts the body back at its tween start.
 */
using UnityEngine;
using TELRELIN.GameLogic;
using System.Collections.Generic;
using System.Linq;

public class Hero3 : MainHero
{
    /// <summary>
    /// Start points of the four weapon tweens in local coordinates; being public and static, they
    /// are shared, and a change affects every Hero3 whose tweens are built afterwards.
    /// </summary>
    static public Vector3 vOrigin_L1 = new Vector3(-161f, 143f, -7f);
    static public Vector3 vOrigin_L2 = new Vector3(-131f, 203f, -7f);
    static public Vector3 vOrigin_R1 = new Vector3(111f, 187f, -7f);
    static public Vector3 vOrigin_R2 = new Vector3(61f, 252f, -7f);

    /// <summary>
    /// End points differ from the origins only in y: L1 and R2 rise 10 units, L2 and R1 rise 20.
    /// </summary>
    static public Vector3 vTarget_L1 = new Vector3(-161f, 153f, -7f);
    static public Vector3 vTarget_L2 = new Vector3(-131f, 223f, -7f);
    static public Vector3 vTarget_R1 = new Vector3(111f, 207f, -7f);
    static public Vector3 vTarget_R2 = new Vector3(61f, 262f, -7f);

    public TweenPosition m_TweenWeaponL1;
    public TweenPosition m_TweenWeaponL2;

    public TweenPosition m_TweenWeaponR1;
    public TweenPosition m_TweenWeaponR2;

    public GameObject m_WeaponL1;
    public GameObject m_WeaponL2;

    public GameObject m_WeaponR1;
    public GameObject m_WeaponR2;

    public TweenPosition m_TweenHero;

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
        // Every tween built here starts disabled and ping-pongs with ease-in-out over 0.8 s per
        // leg; only the delay and the endpoints differ between the four.
        if (m_TweenWeaponL1 == null)
        {
            m_TweenWeaponL1 = m_WeaponL1.AddComponent<TweenPosition>();
            m_TweenWeaponL1.enabled = false;
            m_TweenWeaponL1.method = UITweener.Method.EaseInOut;
            m_TweenWeaponL1.style = UITweener.Style.PingPong;
            m_TweenWeaponL1.delay = 0.0f;
            m_TweenWeaponL1.duration = 0.8f;
            m_TweenWeaponL1.from = Hero3.vOrigin_L1;
            m_TweenWeaponL1.to = Hero3.vTarget_L1;
            m_TweenWeaponL1.Reset();
        }
        if (m_TweenWeaponL2 == null)
        {
            m_TweenWeaponL2 = m_WeaponL2.AddComponent<TweenPosition>();
            m_TweenWeaponL2.enabled = false;
            m_TweenWeaponL2.method = UITweener.Method.EaseInOut;
            m_TweenWeaponL2.style = UITweener.Style.PingPong;
            // Delays of 0, 0.1, 0.2 and 0.3 s make L1, L2, R1 and R2 start in that order, giving a
            // rippling motion.
            m_TweenWeaponL2.delay = 0.1f;
            m_TweenWeaponL2.duration = 0.8f;
            m_TweenWeaponL2.from = Hero3.vOrigin_L2;
            m_TweenWeaponL2.to = Hero3.vTarget_L2;
            m_TweenWeaponL2.Reset();
        }
        if (m_TweenWeaponR1 == null)
        {
            m_TweenWeaponR1 = m_WeaponR1.AddComponent<TweenPosition>();
            m_TweenWeaponR1.enabled = false;
            m_TweenWeaponR1.method = UITweener.Method.EaseInOut;
            m_TweenWeaponR1.style = UITweener.Style.PingPong;
            m_TweenWeaponR1.delay = 0.2f;
            m_TweenWeaponR1.duration = 0.8f;
            m_TweenWeaponR1.from = Hero3.vOrigin_R1;
            m_TweenWeaponR1.to = Hero3.vTarget_R1;
            m_TweenWeaponR1.Reset();
        }
        if (m_TweenWeaponR2 == null)
        {
            m_TweenWeaponR2 = m_WeaponR2.AddComponent<TweenPosition>();
            m_TweenWeaponR2.enabled = false;
            m_TweenWeaponR2.method = UITweener.Method.EaseInOut;
            m_TweenWeaponR2.style = UITweener.Style.PingPong;
            m_TweenWeaponR2.delay = 0.3f;
            m_TweenWeaponR2.duration = 0.8f;
            m_TweenWeaponR2.from = Hero3.vOrigin_R2;
            m_TweenWeaponR2.to = Hero3.vTarget_R2;
            m_TweenWeaponR2.Reset();
        }
    }

    public override void StartAnimate()
    {
        // Null checks let this run even if Init was never called; the body tween has no such check
        // and must be assigned.
        if (m_TweenWeaponL1 != null)
            m_TweenWeaponL1.enabled = true;
        if (m_TweenWeaponL2 != null)
            m_TweenWeaponL2.enabled = true;

        if (m_TweenWeaponR1 != null)
            m_TweenWeaponR1.enabled = true;
        if (m_TweenWeaponR2 != null)
            m_TweenWeaponR2.enabled = true;

        m_TweenHero.Play(true);
    }

    public override void StopAnimate()
    {
        // Reset after disabling so the next StartAnimate begins each piece from its origin again.
        if (m_TweenWeaponL1 != null)
        {
            m_TweenWeaponL1.enabled = false;
            m_TweenWeaponL1.Reset();
        }

        if (m_TweenWeaponL2 != null)
        {
            m_TweenWeaponL2.enabled = false;
            m_TweenWeaponL2.Reset();
        }

        if (m_TweenWeaponR1 != null)
        {
            m_TweenWeaponR1.enabled = false;
            m_TweenWeaponR1.Reset();
        }

        if (m_TweenWeaponR2 != null)
        {
            m_TweenWeaponR2.enabled = false;
            m_TweenWeaponR2.Reset();
        }

        m_TweenHero.enabled = false;
        m_TweenHero.Reset();
        // Snaps the body back to the tween's start point so a stopped hero sits at its rest
        // position.
        m_TweenHero.transform.localPosition = m_TweenHero.from;
    }

    public override void ChangePicColor(Color color)
    {
        if (m_AllSprites.Count == 0)
        {
            // Collected once, including inactive children, and then tinted together on every call.
            m_AllSprites = GetComponentsInChildren<UISprite>(true).ToList();
        }
        foreach (UISprite s in m_AllSprites)
        {
            s.color = color;
        }
    }
}
