/*
 * Runs hero dialogue in two modes. Play shows one random voiced line for a single hero and closes
 * on the next tap. MainTalkPlay walks a chain of talk records, advancing through uNext each time
 * m_TouchBC is tapped until a record has no successor. Hero portraits load asynchronously into the
 * left or right slot; the ShowLeft or ShowRight callback then highlights the speaker, dims the
 * other and slides the portraits into place. m_PreSpeaker and m_PreSpeakerHeroID carry the last
 * speaker between lines and are reset only by ObjShow(true).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class TalkWnd : MonoBehaviour
{
    public int m_defaultspeed = 30;
    /// <summary>
    /// Off-screen x for portraits: the left one starts at -1000 and the right at +1000, and
    /// ShowLeft and ShowRight test against these exact values to detect a first entrance.
    /// </summary>
    public float m_defaultPosx = 1000;
    float m_defaultPosy = 120;
    /// <summary>
    /// Gap from the centre used when both portraits are on screen.
    /// </summary>
    public float m_InPosx = 200;

    public UILabel m_Name1;
    public UILabel m_DialogText;
    public UISprite m_HeroPic1;
    public UISprite m_HeroPic2;
    public _HEROGROUPDATA_ m_HeroGData1;
    public _HEROGROUPDATA_ m_HeroGData2;

    public UISprite m_Bg;
    public UISprite m_Black;
    public GameObject m_BgPack;

    public GameObject m_TouchBC;

    /// <summary>
    /// m_uStartID is the record a talk began with; m_uNowID is the one being shown and is what Next
    /// advances.
    /// </summary>
    uint m_uStartID;
    uint m_uNowID;

    bool m_bShow = false;
    /// <summary>
    /// When set, Close starts the pre-battle gift check on MainScreen.
    /// </summary>
    bool m_bCheckFlag;

    TalkType m_TalkType = TalkType.none;
    PreSpeaker m_PreSpeaker = PreSpeaker.Player;
    uint m_PreSpeakerHeroID = 0;

    public enum TalkType : byte
    {
        none = 0,
        mainscreen,
        maintalk,
    }

    public enum PreSpeaker : byte
    {
        Player = 0,
        Left,
        Right,
    }

    void Start()
    {
        UIEventListener.Get(m_TouchBC).onClick += this.Next;
    }

    public void Play(uint uID)
    {
        m_uNowID = m_uStartID = uID;
        m_TalkType = TalkType.mainscreen;
        gameObject.SetActive(true);
        Play();
    }

    void Play()
    {
        // Closes at once if the hero has no XML or group data, since the name and talk lookups
        // need it.
        ProtoHero talkingHero = new ProtoHero(m_uStartID, 1, CTeamPos.NONE);
        if (talkingHero.XmlData == null || talkingHero.GroupData == null)
        {
            Close();
            return;
        }

        m_BgPack.SetActive(false);
        m_HeroPic1.gameObject.SetActive(false);
        m_HeroPic2.gameObject.SetActive(false);
        m_Black.gameObject.SetActive(false);

        m_Name1.text = talkingHero.XmlData.pName;
        _REPORTTALK_ nextData = _GAMEDATA_<uint, _REPORTTALK_>.GetData(talkingHero.XmlData.uPicid);

        // With no talk data it returns without closing, leaving only the name shown.
        if(nextData == null)
            return;
        int sayLine = _REPORTTALK_.GetReportTalkRandomIndex(talkingHero.XmlData.uPicid);
        // The voice clip name is push plus the one-based line index in two digits; index 2 plays
        // push03 from the bank named by the picture id.
        GData.soundManager.PlayVoice("push" + string.Format("{0:00}", sayLine + 1), talkingHero.XmlData.uPicid.ToString(), true);
        m_DialogText.text = nextData.pText[sayLine];
    }
    
    public void MainTalkPlay(uint uID, bool checkflag = false)
    {
        m_TalkType = TalkType.maintalk;
        m_uStartID = uID;
        m_uNowID = uID;
        
        gameObject.SetActive(true);
        m_BgPack.SetActive(true);

        // Portraits start at zero scale and off-screen at ±m_defaultPosx, and their group data is
        // cleared, so the first hero to speak enters alone.
        m_HeroPic1.transform.localScale = new Vector3(0, 0, 1);
        m_HeroPic2.transform.localScale = new Vector3(0, 0, 1);

        m_HeroPic1.gameObject.SetActive(true);
        m_HeroPic2.gameObject.SetActive(true);
        m_Black.gameObject.SetActive(true);
        
		m_HeroPic1.transform.localPosition = new Vector3(-m_defaultPosx, m_defaultPosy, -15);
        m_HeroPic2.transform.localPosition = new Vector3(m_defaultPosx, m_defaultPosy, -15);

        m_HeroGData1 = null;
        m_HeroGData2 = null;

        MainTalkPlay();

        m_bCheckFlag = checkflag;
    }

    public void MainTalkPlay()
    {
        _MAINTALKDATA_ nextData = _GAMEDATA_<uint, _MAINTALKDATA_>.GetData(m_uNowID);
        m_Black.transform.localPosition = new Vector3(m_Black.transform.localPosition.x, m_Black.transform.localPosition.y, -5);

        // A missing record ends the talk.
        if (nextData == null)
        {
            Close();
            return;
        }

        // Only types 1 and 2 are handled; any other type leaves the previous name and text on
        // screen.
        switch (nextData.cType)
        {
            // Player line: both portraits are dimmed to 25% grey and the player's own name is
            // shown.
            case 1://主角對白
                m_HeroPic1.color = new Color(0.25f, 0.25f, 0.25f);
                m_HeroPic2.color = new Color(0.25f, 0.25f, 0.25f);

                m_Name1.text = GData.PlayerParams.m_SelfData.pName;
                m_DialogText.text = nextData.pTalk;
                break;
            case 2://英雄對白
                if (nextData.uHeroID != 0)
                {
                    // Same hero as the last line: the side recorded in m_PreSpeaker is brightened
                    // again without reloading.
                    if (m_PreSpeakerHeroID == nextData.uHeroID)//非第一次講話
                    {
                        if (m_PreSpeaker == PreSpeaker.Left)
                        {
                            m_HeroPic1.color = Color.white;
                        }
                        else if (m_PreSpeaker == PreSpeaker.Right)
                        {
                            m_HeroPic2.color = Color.white;
                        }
                    }
                    else//第一次講話
                    {
                        // A new hero goes to the side opposite the last speaker; with no side yet
                        // (Player), cPos 1 means left and anything else means right.
                        if (m_PreSpeaker == PreSpeaker.Left)
                        {
                            m_HeroGData2 = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(nextData.uHeroID);
                            m_HeroPic2.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + nextData.uHeroID + "/", new WWWResLoader.LoadResBack(this.ShowRight), null, false, false);
                        }
                        else if (m_PreSpeaker == PreSpeaker.Right)
                        {
                            m_HeroGData1 = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(nextData.uHeroID);
                            m_HeroPic1.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + nextData.uHeroID + "/", new WWWResLoader.LoadResBack(this.ShowLeft), null, false, false);
                        }
                        else
                        {
                            if (nextData.cPos == 1)
                            {
                                m_HeroGData1 = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(nextData.uHeroID);
                                m_HeroPic1.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + nextData.uHeroID + "/", new WWWResLoader.LoadResBack(this.ShowLeft), null, false, false);
                            }
                            else
                            {
                                m_HeroGData2 = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(nextData.uHeroID);
                                m_HeroPic2.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + nextData.uHeroID + "/", new WWWResLoader.LoadResBack(this.ShowRight), null, false, false);
                            }
                        }
                    }

                    // Remembered so the next line can tell a repeat speaker from a new one;
                    // m_PreSpeaker itself changes only when a load callback runs.
                    m_PreSpeakerHeroID = nextData.uHeroID;
                }
                else
                {
                    // Hero id 0 is a line with no portrait, so both sides dim.
                    m_HeroPic1.color = new Color(0.25f, 0.25f, 0.25f);
                    m_HeroPic2.color = new Color(0.25f, 0.25f, 0.25f);
                }

                // Name and text show right away, before the portrait load finishes.
                m_Name1.text = nextData.pName;
                m_DialogText.text = nextData.pTalk;
                break;
        }
    }
    
    public IEnumerator SpeakerSwitch(bool bRight, float targetx, float targetz, int frame)
    {
        UITweener SpeakTween1 = null;
        UITweener SpeakTween2 = null;

        // Tweens the left portrait, or the right one when bRight is set, to targetx and targetz
        // over 0.5 s while keeping its y; the coroutine ends after one frame and the tween carries
        // on.
        if (bRight == false)
            SpeakTween1 = TweenPosition.Begin(m_HeroPic1.gameObject, 0.5f, new Vector3(targetx, m_HeroPic1.transform.localPosition.y, targetz));
        else
            SpeakTween2 = TweenPosition.Begin(m_HeroPic2.gameObject, 0.5f, new Vector3(targetx, m_HeroPic2.transform.localPosition.y, targetz));
        yield return new WaitForEndOfFrame();
    }

    public void Next(GameObject go)
    {
        switch (m_TalkType)
        {
            // Single-hero mode closes on the first tap.
            case TalkType.mainscreen:
                Close();
                break;
            case TalkType.maintalk:
                // Looks up the shown record again to follow its uNext; 0 ends the talk.
                _MAINTALKDATA_ nextData = _GAMEDATA_<uint, _MAINTALKDATA_>.GetData(m_uNowID);
                if (nextData.uNext != 0)
                {
                    m_uNowID = nextData.uNext;
                    MainTalkPlay();
                }
                else
                {
                    Close();
                }
                break;
            default:
                Close();
                break;
        }
    }

    public void Close()
    {
        // Stops any running SpeakerSwitch coroutines before the object is deactivated.
        StopAllCoroutines();
        if (m_bCheckFlag == true)
        {
            MainScreen.self.BeforeBattleCheckGiftItem();
        }
        m_TalkType = TalkType.none;
        m_uNowID = 0;
        m_uStartID = 0;
        gameObject.SetActive(false);
    }

    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (m_bShow == true)
        {
            if (gameObject.activeSelf == false)
            {
                this.gameObject.SetActive(true);
            }
            // Showing the window clears the last-speaker state, so the next talk places its first
            // hero by cPos.
            m_PreSpeaker = PreSpeaker.Player;
            m_PreSpeakerHeroID = 0;
        }
        else
        {
            if (gameObject.activeSelf == true)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    public void ShowRight(object obj)
    {
        m_PreSpeaker = PreSpeaker.Right;
        m_HeroPic1.color = new Color(0.25f, 0.25f, 0.25f);
        m_HeroPic2.color = Color.white;

        // The listener moves back to z -10 behind the speaker at -15. y is m_defaultPosy - (1024 -
        // nCenterY), so nCenterY 600 gives 120 - 424 = -304.
        if (m_HeroGData1 != null)
            m_HeroPic1.transform.localPosition = new Vector3(m_HeroPic1.transform.localPosition.x, m_defaultPosy - (1024 - m_HeroGData1.nCenterY), -10);
        m_HeroPic2.transform.localPosition = new Vector3(m_HeroPic2.transform.localPosition.x, m_defaultPosy - (1024 - m_HeroGData2.nCenterY), -15);

        // A right portrait still at its off-screen start is entering. Alone, it slides to centre x
        // 0. With a left hero, both slide apart: left to -m_InPosx - (nCenterX + 512), right to
        // m_InPosx + (nCenterX + 512). For example, m_InPosx 200 and nCenterX 100 give ±812.
        if (m_HeroPic2.transform.localPosition.x == m_defaultPosx)
        {
            if (m_HeroGData1 == null)
            {
                m_HeroPic2.transform.localPosition = new Vector3(m_defaultPosx, m_defaultPosy - (1024 - m_HeroGData2.nCenterY), -15);
                StartCoroutine(SpeakerSwitch(true, 0, -15, m_defaultspeed));
            }
            else
            {
                StartCoroutine(SpeakerSwitch(false, -m_InPosx - (m_HeroGData1.nCenterX + 512), -10, m_defaultspeed));
                StartCoroutine(SpeakerSwitch(true, m_InPosx + (m_HeroGData2.nCenterX + 512), -15, m_defaultspeed));
            }
        }
        else
        {
            // Already on screen: the right portrait snaps to its target x without a tween.
            if (m_HeroGData1 == null)
                m_HeroPic2.transform.localPosition = new Vector3(0, m_defaultPosy - (1024 - m_HeroGData2.nCenterY), -15);
            else
                m_HeroPic2.transform.localPosition = new Vector3(m_InPosx + (m_HeroGData2.nCenterX + 512), m_defaultPosy - (1024 - m_HeroGData2.nCenterY), -15);
        }
    }

    public void ShowLeft(object obj)
    {
        m_PreSpeaker = PreSpeaker.Left;

        // Negates the x scale, mirroring the left portrait; the sign flips again on every call.
        m_HeroPic1.transform.localScale = new Vector3(-m_HeroPic1.transform.localScale.x, m_HeroPic1.transform.localScale.y);

        m_HeroPic1.color = Color.white;
        m_HeroPic2.color = new Color(0.25f, 0.25f, 0.25f);
        m_HeroPic1.transform.localPosition = new Vector3(m_HeroPic1.transform.localPosition.x, m_defaultPosy - (1024 - m_HeroGData1.nCenterY), -15);
        if (m_HeroGData2 != null)
        {
            m_HeroPic2.transform.localPosition = new Vector3(m_HeroPic2.transform.localPosition.x, m_defaultPosy - (1024 - m_HeroGData2.nCenterY), -10);
        }

        // Same entrance rule as ShowRight, with the left portrait's off-screen start at
        // -m_defaultPosx and the listener at z -10.
        if (m_HeroPic1.transform.localPosition.x == -m_defaultPosx)
        {
            if (m_HeroGData2 == null)
            {
                m_HeroPic1.transform.localPosition = new Vector3(-m_defaultPosx, m_defaultPosy - (1024 - m_HeroGData1.nCenterY), -15);
                StartCoroutine(SpeakerSwitch(false, 0, -15, m_defaultspeed));
            }
            else
            {
                StartCoroutine(SpeakerSwitch(false, -m_InPosx - (m_HeroGData1.nCenterX + 512), -15, m_defaultspeed));
                StartCoroutine(SpeakerSwitch(true, m_InPosx + (m_HeroGData2.nCenterX + 512), -10, m_defaultspeed));
            }
        }
        else
        {
            if (m_HeroGData2 == null)
                m_HeroPic1.transform.localPosition = new Vector3(0, m_defaultPosy - (1024 - m_HeroGData1.nCenterY), -15);
            else
                m_HeroPic1.transform.localPosition = new Vector3(-m_InPosx - (m_HeroGData1.nCenterX + 512), m_defaultPosy - (1024 - m_HeroGData1.nCenterY), -15);
        }
    }
}
