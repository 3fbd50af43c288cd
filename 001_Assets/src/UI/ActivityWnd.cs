/*
 * Drives an activity panel made of mission rows, whose quest records start at ID 80001, and four
 * reward buttons, whose quests start at 80011. Start wires the buttons once. ObjShow toggles or
 * sets visibility, and on showing it sets the main screen title, runs the one-time Init that fills
 * mission names, then calls UpdateData. UpdateData reads GData.PlayerParams.m_QuestData to write
 * progress text, size the progress bar and restyle each button by quest step and country. A click
 * reaches GetReward, which only sends a C2M_FinishQuest request and changes no display itself.
 */
using UnityEngine;
using System;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ActivityWnd : GeneralWnd<ActivityWnd>
{
    public UISprite[] m_MissionIcon;
    /// <summary>
    /// Reward buttons. Start needs at least four entries, and UpdateData indexes m_BtnText and
    /// m_GiftPic with the same index, so those arrays must be at least as long as this one.
    /// </summary>
    public UISprite[] m_BtnIcon;
    public UISprite[] m_GiftPic;
    public UISprite m_Slider;
    /// <summary>
    /// Mission names, one row per quest ID counting up from 80001. Its length sets how many rows
    /// Init and UpdateData fill, so m_MissonCount must be at least as long.
    /// </summary>
    public UILabel[] m_MissonText;
    public UILabel[] m_MissonCount;
    public UILabel[] m_BtnText;

    /// <summary>
    /// Set by the first Init so mission names are loaded only once per window instance.
    /// </summary>
    bool m_bInit = false;
    /// <summary>
    /// Holds the visibility last requested through ObjShow(bool); the no-argument ObjShow flips it.
    /// </summary>
    bool m_bShow = false;
    long m_ClickBtnTick = 0;
    void Start()
    {
        // Each button gets a collider so NGUI can deliver clicks to it.
        for (int i = 0; i < m_BtnIcon.Length; i++)
        {
            NGUITools.AddWidgetCollider(m_BtnIcon[i].gameObject);
        }
        // Each handler fixes its button index, so m_BtnIcon[0] to m_BtnIcon[3] map to quests 80011
        // to 80014.
        UIEventListener.Get(m_BtnIcon[0].gameObject).onClick += GetReward1;
        UIEventListener.Get(m_BtnIcon[1].gameObject).onClick += GetReward2;
        UIEventListener.Get(m_BtnIcon[2].gameObject).onClick += GetReward3;
        UIEventListener.Get(m_BtnIcon[3].gameObject).onClick += GetReward4;

    }
    void Init()
    {
        if (!m_bInit)
        {
            m_bInit = true;
            _QUESTDATA_ temp;
            for (int i = 0; i < m_MissonText.Length; i++)
            {
                // Row i shows the quest with ID 80001 + i. A missing record leaves that label's
                // text as it was.
                temp = _GAMEDATA_<uint, _QUESTDATA_>.GetData((uint)(80001 + i));
                if (temp != null)
                {
                    m_MissonText[i].text = temp.pName;
                }
            }
            
        }
    }
    public void ObjShow()
    {
        if (m_bShow)
        {
            ObjShow(false);
        }
        else
        {
            ObjShow(true);
        }
    }
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (m_bShow)
        {
            // The main screen title and background are switched every time the panel is shown,
            // before the data refresh.
            MainScreen.self.ChangeTitleAndBg(7644u, "mainscreen_title", "mainscreen_bg", "ui01");
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            // Init runs before UpdateData so mission names are in place before progress text is
            // written. After the first show it does nothing.
            Init();
            UpdateData();
        }
        else
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }    
    }
    /// <summary>
    /// Recomputes every mission label, the progress bar and the button sprites from current quest
    /// state. Being public, it can be called again while the panel is shown to refresh it.
    /// </summary>
    public void UpdateData()
    {
        _QUESTDATA_ temp;
        DB_QUEST_DATA data;
        // Num sums the pComment values of step-1 missions and drives the bar width; LevelNum is
        // only the parse target.
        int Num = 0;
        int LevelNum = 0;
        for (int i = 0; i < m_MissonText.Length; i++)
        {
            temp = _GAMEDATA_<uint, _QUESTDATA_>.GetData((uint)(80001 + i));
            if (temp != null)
            {
                if (GData.PlayerParams.m_QuestData.TryGetValue(temp.id, out data))
                {
                    // Step 1 counts a mission as done: its label becomes string 7641 and its
                    // pComment, when it parses as an integer, adds to Num. A non-numeric pComment
                    // adds nothing.
                    if (data.cStep == 1)
                    {
                        m_MissonCount[i].text = _STRINGDATA_.GetString(7641);
                        if (int.TryParse(temp.pComment, out LevelNum))
                        {
                            Num += LevelNum;
                        }
                        
                    }
                    else
                    {
                        // Any other step shows the player's count against the record's target
                        // through format string 7642.
                        m_MissonCount[i].text = string.Format(_STRINGDATA_.GetString(7642), data.uFinCnt1.ToString(),
                            temp.uFinCnt1.ToString());
                    }
                }
                else
                {
                    // A quest the player has no entry for shows zero progress against the target.
                    m_MissonCount[i].text = string.Format(_STRINGDATA_.GetString(7642), 0,
                            temp.uFinCnt1.ToString());
                }
            }
        }
        // Bar width is 33 plus 591 per 100 points: Num 0 gives 33, Num 50 gives 328.5, Num 100
        // gives 624. Nothing clamps Num, so values above 100 widen it further.
        m_Slider.transform.localScale = new Vector3(591f*Num/100f + 33, 27, 1);

        for (int j = 0; j < m_BtnIcon.Length; j++)
        {
            // Stays true only when the button's quest is absent from player data or is at a step
            // other than 1 or 2. True selects the sprite name with the _B suffix.
            bool bBackgroundLight = true;
            temp = _GAMEDATA_<uint, _QUESTDATA_>.GetData((uint)(80011 + j));
            if (temp != null)
            {
                // The record name is the default label; the step checks below may replace it.
                m_BtnText[j].text = temp.pName;
            }
            if (GData.PlayerParams.m_QuestData.TryGetValue((uint)(80011 + j), out data))
            {
                // At step 2 the label becomes string 7643. Any pulse tween is removed after the
                // label is restored to the tween's starting scale, so the text is not left
                // mid-pulse.
                if (data.cStep == 2)
                {
                    m_BtnText[j].text = _STRINGDATA_.GetString(7643);
                    TweenScale ts = m_BtnText[j].gameObject.GetComponent<TweenScale>();
                    if (ts != null)
                    {
                        m_BtnText[j].transform.localScale = ts.from;
                        UnityEngine.Object.Destroy(ts);
                    }

                    bBackgroundLight = false;
                }
                else if(data.cStep ==1)
                {
                    // At step 1 a half-second ping-pong pulse is added between the current scale
                    // and 1.1 times it. The existing-tween check keeps repeated refreshes from
                    // stacking tweens or compounding the scale.
                    TweenScale ts = m_BtnText[j].gameObject.GetComponent<TweenScale>();
                    if(ts == null)
                    {
                        ts = m_BtnText[j].gameObject.AddComponent<TweenScale>();
                        ts.duration = 0.5f;
                        ts.from = m_BtnText[j].transform.localScale;
                        ts.to = m_BtnText[j].transform.localScale * 1.1f;
                        ts.style = UITweener.Style.PingPong; 
                    }
                    
                    bBackgroundLight = false;
                }
            }
            // Sprites and gift positions depend on country. Countries not listed below keep
            // whatever sprites the buttons already had.
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                // For CH, CHT and CHL all four buttons use the Reel sprites, with the gift raised
                // to y 4.
                switch (j)
                {
                    case 0:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnReel"+ ((bBackgroundLight == true)?"_B":string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftReel", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, 4, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                    case 1:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnReel" + ((bBackgroundLight == true) ? "_B" : string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftReel", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, 4, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                    case 2:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnReel" + ((bBackgroundLight == true) ? "_B" : string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftReel", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, 4, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                    case 3:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnReel" + ((bBackgroundLight == true) ? "_B" : string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftReel", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, 4, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
            {
                // TW and TWT use Money, Lottery, AP and Point art, with gift y of -1, 4, -1 and 0
                // in that order. Only y changes; x and z are kept.
                switch (j)
                {
                    case 0:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnMoney" + ((bBackgroundLight == true) ? "_B" : string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftMoney", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, -1, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                    case 1:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnLottery" + ((bBackgroundLight == true) ? "_B" : string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftLottery", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, 4, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                    case 2:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnAP" + ((bBackgroundLight == true) ? "_B" : string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftAP", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, -1, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                    case 3:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnPoint" + ((bBackgroundLight == true) ? "_B" : string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftPoint", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, 0, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                }
            }
            else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                // JP and JPT use Reel for the first two buttons, then Lottery and Point, with gift
                // y of 4, 4, 4 and 0.
                switch (j)
                {
                    case 0:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnReel" + ((bBackgroundLight == true) ? "_B" : string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftReel", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, 4, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                    case 1:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnReel" + ((bBackgroundLight == true) ? "_B" : string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftReel", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, 4, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                    case 2:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnLottery" + ((bBackgroundLight == true) ? "_B" : string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftLottery", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, 4, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                    case 3:
                        {
                            m_BtnIcon[j].LoadAndSetIconEx("ActBtnPoint" + ((bBackgroundLight == true) ? "_B" : string.Empty), "ui07", "ResDATA/ATLAS/", true, true);
                            m_GiftPic[j].LoadAndSetIconEx("ActGiftPoint", "ui07", "ResDATA/ATLAS/", true, true);
							m_GiftPic[j].gameObject.transform.localPosition = new Vector3(m_GiftPic[j].gameObject.transform.localPosition.x, 0, m_GiftPic[j].gameObject.transform.localPosition.z);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Fixed-index wrappers let each NGUI click delegate reuse GetReward.
    /// </summary>
    void GetReward1(GameObject obj)
    {
        GetReward(0);
    }
    void GetReward2(GameObject obj)
    {
        GetReward(1);
    }
    void GetReward3(GameObject obj)
    {
        GetReward(2);
    }
    void GetReward4(GameObject obj)
    {
        GetReward(3);
    }
    void GetReward(int i)
    {
        // A false from CanClickBtn(1) drops the click entirely.
        if(!GData.PlayerParams.CanClickBtn(1))
        {
            return;
        }
        uint ID = (uint)(80011 + i);
        DB_QUEST_DATA data;
        if (GData.PlayerParams.m_QuestData.TryGetValue(ID, out data))
        {
            // The request is sent only at step 1; other steps or a missing entry do nothing. No
            // label changes until UpdateData runs again.
            if (data.cStep == 1)
            {
                uint[] ids = new uint[1];
                ids[0] = (uint)(80011 + i);
                NetworkTask.PostPacket(new C2M_FinishQuest() { uQuestIDs = ids});
            }
        }
    }
}
