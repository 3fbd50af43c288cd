/*
 * Plays a transition in which four door panels slide shut and then open again. CloseDoor tweens
 * each panel from 360 units off center to the center in 0.2 seconds. When the front-left tween
 * finishes, EndCall starts the coroutine returned by m_EndCallBack, so the caller can work while
 * the screen is covered. OpenDoor runs the same tweens in reverse, and when it finishes it removes
 * the whole object through Destroy. CreateParticle is a separate helper that places a skill effect
 * prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorAnim : GeneralWnd<DoorAnim>
{
    public delegate IEnumerator EndCallBack();

    public TweenPosition m_TP_DoorFrontL;
    public TweenPosition m_TP_DoorFrontR;
    public TweenPosition m_TP_DoorBackL;
    public TweenPosition m_TP_DoorBackR;
    /// <summary>
    /// Returns an IEnumerator so that the work done behind the closed doors can span several
    /// frames.
    /// </summary>
    public EndCallBack m_EndCallBack;

    void Start()
    {
    }

    void Update()
    {

    }

    public void CloseDoor()
    {
        m_TP_DoorFrontL.Reset();
        m_TP_DoorFrontR.Reset();
        m_TP_DoorBackL.Reset();
        m_TP_DoorBackR.Reset();
        m_TP_DoorFrontL.from = new Vector3(-360, 0, 0);
        m_TP_DoorFrontR.from = new Vector3(360, 0, 0);
        m_TP_DoorBackL.from = new Vector3(-360, 0, 0);
        m_TP_DoorBackR.from = new Vector3(360, 0, 0);
        m_TP_DoorFrontL.to = new Vector3(0, 0, 0);
        m_TP_DoorFrontR.to = new Vector3(0, 0, 0);
        m_TP_DoorBackL.to = new Vector3(0, 0, 0);
        m_TP_DoorBackR.to = new Vector3(0, 0, 0);
        m_TP_DoorFrontL.duration = 0.2f;
        m_TP_DoorFrontR.duration = 0.2f;
        m_TP_DoorBackL.duration = 0.2f;
        m_TP_DoorBackR.duration = 0.2f;
        // With ignoreTimeScale false the tweens follow Time.timeScale, so a time scale of 0 holds
        // the doors still.
        m_TP_DoorFrontL.ignoreTimeScale = false;
        m_TP_DoorFrontR.ignoreTimeScale = false;
        m_TP_DoorBackL.ignoreTimeScale = false;
        m_TP_DoorBackR.ignoreTimeScale = false;
        m_TP_DoorFrontL.Play(true);
        m_TP_DoorFrontR.Play(true);
        m_TP_DoorBackL.Play(true);
        m_TP_DoorBackR.Play(true);
        // Only the front-left tween reports its end; all four share the 0.2 second duration, so
        // they finish together.
        m_TP_DoorFrontL.eventReceiver = gameObject;
        m_TP_DoorFrontL.callWhenFinished = "EndCall";
        GData.soundManager.PlaySound("click_door", "ResDATA/SOUND");
    }

    public void OpenDoor()
    {
        m_TP_DoorFrontL.from = new Vector3(0, 0, 0);
        m_TP_DoorFrontR.from = new Vector3(0, 0, 0);
        m_TP_DoorBackL.from = new Vector3(0, 0, 0);
        m_TP_DoorBackR.from = new Vector3(0, 0, 0);
        m_TP_DoorFrontL.to = new Vector3(-360, 0, 0);
        m_TP_DoorFrontR.to = new Vector3(360, 0, 0);
        m_TP_DoorBackL.to = new Vector3(-360, 0, 0);
        m_TP_DoorBackR.to = new Vector3(360, 0, 0);
        m_TP_DoorFrontL.duration = 0.2f;
        m_TP_DoorFrontR.duration = 0.2f;
        m_TP_DoorBackL.duration = 0.2f;
        m_TP_DoorBackR.duration = 0.2f;
        m_TP_DoorFrontL.ignoreTimeScale = false;
        m_TP_DoorFrontR.ignoreTimeScale = false;
        m_TP_DoorBackL.ignoreTimeScale = false;
        m_TP_DoorBackR.ignoreTimeScale = false;
        m_TP_DoorFrontL.Reset();
        m_TP_DoorFrontR.Reset();
        m_TP_DoorBackL.Reset();
        m_TP_DoorBackR.Reset();
        m_TP_DoorFrontL.Play(true);
        m_TP_DoorFrontR.Play(true);
        m_TP_DoorBackL.Play(true);
        m_TP_DoorBackR.Play(true);
        m_TP_DoorFrontL.eventReceiver = gameObject;
        // This replaces "EndCall", so opening the doors does not run m_EndCallBack.
        m_TP_DoorFrontL.callWhenFinished = "Destroy";
    }

    void EndCall()
    {
        if (m_EndCallBack != null)
        {
            StartCoroutine(m_EndCallBack());
        }
    }

    void Destroy()
    {
        Destroy(gameObject);
    }

    public static GameObject CreateParticle(string skillName, Transform parent, Vector3 position)
    {
        GameObject loadedObject = GData.dataLoadManager.LoadObjectEx(skillName, "ResDATA/SKILL/PIC/", false);
        // When loading yields null, nothing is placed and null is returned.
        if (loadedObject != null)
        {
            loadedObject.transform.parent = parent;
            loadedObject.transform.localPosition = position;
            // The world rotation is zeroed rather than the local one, so the effect keeps the same
            // orientation whatever the parent's rotation.
            loadedObject.transform.eulerAngles = Vector3.zero;
            loadedObject.transform.localScale = Vector3.one;
            ParticleScaler.AddParticleScaler(loadedObject);
            Animator animator = loadedObject.GetComponent<Animator>();
            if (animator != null)
            {
                animator.enabled = true;
            }
            loadedObject.gameObject.SetActive(true);
            return loadedObject;
        }
        return null;
    }

}
