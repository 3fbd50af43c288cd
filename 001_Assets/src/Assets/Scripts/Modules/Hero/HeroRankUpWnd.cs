/*
 * Lets the player pick one hero, shows that hero's level, rank, job icon, portrait and rank-up
 * materials with owned versus needed counts, sends a rank-up request for it, and plays a staged
 * animation when AfterM2C_RankUp is handed the updated hero. ObjShow(true) clears the view through
 * Init(null). The select button opens an AlertHeroSelectWnd whose choice flows through
 * SetRankUpHero(list) into SetRankUpHero(hero), which stores the current hero in
 * m_RankUpHeroDBData. The rank-up button goes through EnterRankUp, sometimes via a confirmation
 * dialog, to EnterRankUpYes, which posts C2M_RankUp. While the animation coroutine runs,
 * m_bPlayAnim blocks new requests and a second animation.
 */
using UnityEngine;
using System;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.NetworkTasks;

public class HeroRankUpWnd : GeneralWnd<HeroRankUpWnd>
{
    public UILabel m_RankUpHeroLv;
    public UISprite m_RankUpHeroFace;
    public UISprite m_RankUpHeroFaceBg;
    public UISprite m_RankUpHeroRank;
    public UISprite m_RankUpHeroStand;
    public UISprite m_HeroJob;
    public GameObject m_RankUpHeroFaceEffect;
    public UIGrid m_NeedItemGrid;
    /// <summary>
    /// The slot arrays m_NeedItemBtn, m_NeedItemIcon, m_NeedItemIconBg, m_LabelNeedNum and
    /// m_LabelOwnNum are used in parallel. SetRankUpHero loops over m_NeedItemIcon.Length and
    /// indexes the others by the same i, so each must be at least that long.
    /// </summary>
    public UIButton[] m_NeedItemBtn;
    public UISprite[] m_NeedItemIcon;
    public UISprite[] m_NeedItemIconBg;
    public UILabel[] m_LabelNeedNum;
    public UILabel[] m_LabelOwnNum;
    public GameObject m_AnimLightBall;
    public GameObject m_AnimTextParent;
    public GameObject[] m_AnimText;
    public GameObject m_AnimBlack;

    public UIButton m_SelectRankUpBtn;
    public UILabel m_LabelMoneyPrice;
    public UIImageButton m_MoneyRankUpBtn;

    public AlertHeroSelectWnd m_SelectWnd;
    /// <summary>
    /// The hero currently shown for rank-up, or null when none is selected; EnterRankUp and
    /// EnterRankUpYes do nothing while it is null.
    /// </summary>
    public DB_HERO_DATA m_RankUpHeroDBData = null;
    List<DB_HERO_DATA> m_HeroList;
    /// <summary>
    /// Holds the last value passed to ObjShow.
    /// </summary>
    bool m_bShow;

    /// <summary>
    /// Materials in this list are destroyed and the list emptied whenever the window is disabled.
    /// </summary>
    List<Material> m_MatToRemove = new List<Material>();
    
    void Start()
    {
        UIEventListener.Get(m_SelectRankUpBtn.gameObject).onClick += SelectRankUpHero;
        UIEventListener.Get(m_MoneyRankUpBtn.gameObject).onClick += EnterRankUp;

        // Every material button shares one handler, which derives the slot from the button's
        // GameObject name, so the buttons must be named "1", "2" and so on in slot order.
        foreach (UIButton btn in m_NeedItemBtn)
        {
            UIEventListener.VoidDelegate del;
            del = ClickItembyItemID;

            UIEventListener.Get(btn.gameObject).onClick += del;
        }
    }

    void OnDisable()
    {
        // Null entries are skipped so that already destroyed materials are not destroyed again.
        foreach (Material mat in m_MatToRemove)
        {
            if (mat != null)
            {
                Destroy(mat);
            }
        }

        m_MatToRemove.Clear();
    }

    #region 初始
    /// <summary>
    /// True while AfterM2C_RankUpCo runs; EnterRankUp, EnterRankUpYes and the coroutine itself
    /// return early while it is set, and Init clears it.
    /// </summary>
    public bool m_bPlayAnim = false;
    /// <summary>
    /// Sets the hero through SetRankUpHero (null clears every slot), hides all animation objects,
    /// shows the material grid again and closes any open hero selector.
    /// </summary>
    public void Init(DB_HERO_DATA heroDBData)
    {
        m_bPlayAnim = false;
        SetRankUpHero(heroDBData);
        m_NeedItemGrid.gameObject.SetActive(true);
        m_AnimTextParent.gameObject.SetActive(false);
        m_AnimLightBall.SetActive(false);
        m_AnimBlack.gameObject.SetActive(false);
        m_RankUpHeroFaceEffect.SetActive(false);
        m_RankUpHeroFaceBg.gameObject.SetActive(false);

        if (m_SelectWnd != null)
        {
            Destroy(m_SelectWnd.gameObject);
        }

        //新手指导
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG13)
            && NewHandWnd.m_Self == null
            && GData.GetCountry() != GameMainObject.Country.CH
            && GData.GetCountry() != GameMainObject.Country.CHT
            && GData.GetCountry() != GameMainObject.Country.CHL)
        {
            // Tutorial step 12 is shown only when flag 13 is not yet set, no tutorial window is
            // already open, and the country is none of the three listed.
            NewHandWnd.ShowNewHand(12, null);
        }
    }
    #endregion

    #region 选择要进阶的武将

    /// <summary>
    /// Any earlier selector is destroyed first, so at most one exists; the new one reports the
    /// player's pick to SetRankUpHero(list) and is registered with the back-key handling.
    /// </summary>
    void SelectRankUpHero(GameObject go)
    {
        if (m_SelectWnd != null)
        {
            Destroy(m_SelectWnd.gameObject);
        }

        BackKeys.self.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ALERT_HERO_SELECT);

        m_SelectWnd = AlertHeroSelectWnd.Create(
            this.transform,
            new Vector3(0, 0, -50),
            HeroSelectWnd.WndSize.ROWS_4,
            1,
            HeroSelectWnd.HeroNumType.TYPE_C,
            SetRankUpHero,
            HeroSelectWnd.FilterType.RANKUP);
    }

    /// <summary>
    /// Only the first selected hero is used; a null or empty list leaves the current selection and
    /// display unchanged.
    /// </summary>
    void SetRankUpHero(List<DB_HERO_DATA> list)
    {
        if (list == null || list.Count == 0)
            return;

        SetRankUpHero(list[0]);
    }

    /// <summary>
    /// With null, clears the hero, the icons and every slot's labels and returns. Otherwise it
    /// wraps the record in a ProtoHero to read its level, rank, attribute and picture data, fills
    /// each material slot, and sets the price label.
    /// </summary>
    public void SetRankUpHero(DB_HERO_DATA heroDBData)
    {
        if (heroDBData == null)
        {
            m_RankUpHeroDBData = null;
            m_RankUpHeroRank.atlas = null;
            m_RankUpHeroFace.atlas = null;
            m_RankUpHeroStand.atlas = null;
            m_HeroJob.atlas = null;

            for (int i = 0; i < m_NeedItemIcon.Length; ++i)
            {
                m_LabelOwnNum[i].text = string.Empty;
                m_LabelNeedNum[i].text = string.Empty;
                m_NeedItemIcon[i].atlas = null;
                m_NeedItemIconBg[i].spriteName = "bg_item_icon";
                m_NeedItemIconBg[i].LoadAndSetIconEx("bg_item_icon", "ui02", "ResDATA/ATLAS/", true, false);
            }
            return;
        }

        m_RankUpHeroDBData = heroDBData;
        ProtoHero srcHeroData = new ProtoHero(m_RankUpHeroDBData);
        m_RankUpHeroLv.text = string.Format(_STRINGDATA_.GetString(179), srcHeroData.nLevel);
        m_RankUpHeroRank.LoadAndSetIconEx(_HERODATA_.GetPicName(srcHeroData.XmlData.cRank, GData.GetCountry().ToString()), "ui_common01", "ResDATA/ATLAS/", true, true);
    
        // Only the three listed attribute values set a job icon; any other value leaves whatever
        // icon was there before.
        switch (srcHeroData.XmlData.cAttrib)
        {
            case (int)GameMainObject._RACE_._R_PHYSICS_:
                m_HeroJob.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/", true);
                break;
            case (int)GameMainObject._RACE_._G_PHYSICS_:
                m_HeroJob.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/", true);
                break;
            case (int)GameMainObject._RACE_._B_PHYSICS_:
                m_HeroJob.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/", true);
                break;
        }

        // The portrait and standing images load through callbacks, and srcHeroData is passed as
        // the state object so SetRankUpHeroIcon and SetRankUpHeroStandIcon can place the sprites
        // once loading finishes.
        WWWResLoader.LoadResBack back = SetRankUpHeroIcon;
        m_RankUpHeroFace.LoadAndSetIconEx(srcHeroData.GroupData.uSDPicID + "w-00", srcHeroData.GroupData.pPicPath, "ResDATA/MERC_PIC/" + srcHeroData.GroupData.pPicPath + "/", back, srcHeroData, false, true);
        WWWResLoader.LoadResBack back2 = SetRankUpHeroStandIcon;
        m_RankUpHeroStand.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + srcHeroData.XmlData.uPicid + "/", back2, srcHeroData, false, false);

        // Slot i takes its item ID from uRankUpItems[i] and its needed count from
        // nRankUpItemNum[i]; an ID with no item data blanks the slot. For example, owning 2 of an
        // item that needs 5 shows "X5" and an owned count of 2 in red, while owning 5 or more
        // shows it in white.
        for (int i = 0; i < m_NeedItemIcon.Length; ++i)
        {
            _ITEMDATA_ data = _GAMEDATA_<uint, _ITEMDATA_>.GetData(srcHeroData.XmlData.uRankUpItems[i]);
            if (data == null)
            {
                m_LabelOwnNum[i].text = string.Empty;
                m_LabelNeedNum[i].text = string.Empty;
                m_NeedItemIcon[i].atlas = null;
                m_NeedItemIconBg[i].LoadAndSetIconEx("bg_item_icon", "ui02", "ResDATA/ATLAS/", true, false);
                continue;
            }

            m_NeedItemIcon[i].gameObject.SetActive(true);
            uint itemNum = GData.PlayerParams.GetItemNum(srcHeroData.XmlData.uRankUpItems[i]);
            m_LabelOwnNum[i].text = _STRINGDATA_.GetString(1137) + ":" + itemNum;
            m_LabelNeedNum[i].text = "X" + srcHeroData.XmlData.nRankUpItemNum[i];
            if (itemNum >= srcHeroData.XmlData.nRankUpItemNum[i])
            {
                m_NeedItemIcon[i].LoadAndSetIconEx(data.pIcon, "item_icon", "ResDATA/ICON/", true, false);
                m_NeedItemIconBg[i].LoadAndSetIconEx("bg_item_icon", "ui02", "ResDATA/ATLAS/", true, false);
                m_LabelOwnNum[i].color = Color.white;
            }
            else
            {
                m_NeedItemIcon[i].LoadAndSetIconEx(data.pIcon, "item_icon", "ResDATA/ICON/", true, false);
                m_NeedItemIconBg[i].LoadAndSetIconEx("bg_item_icon", "ui02", "ResDATA/ATLAS/", true, false);
                m_LabelOwnNum[i].color = Color.red;
            }
        }

        // While flag 38 is unset the price shows 0, and EnterRankUp then sends the request without
        // a confirmation dialog.
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG38))
        {
            m_LabelMoneyPrice.text = 0.ToString();
        }
        else
        {
            m_LabelMoneyPrice.text = _STRINGDATA_.GetString(101) + C2M_RankUp.COST_MONEY;
            
        }

        return;
    }

    /// <summary>
    /// Converts the state object to a slot index and greys that slot's item icon; obj must be
    /// convertible to int.
    /// </summary>
    void ChangeMat2(object obj)
    {
        int index = Convert.ToInt32(obj);

        m_NeedItemIcon[index].ChangeGray();
    }

    /// <summary>
    /// Same as ChangeMat2, but greys the slot's icon background.
    /// </summary>
    void ChangeMat2_2(object obj)
    {
        int index = Convert.ToInt32(obj);

        m_NeedItemIconBg[index].ChangeGray();
    }

    /// <summary>
    /// Load callback for the portrait: shifts it down by the group's nOffsetY and ignores any state
    /// object that is not a ProtoHero.
    /// </summary>
    void SetRankUpHeroIcon(object obj)
    {
        ProtoHero protoHero = obj as ProtoHero;

        if (protoHero == null)
            return;

        m_RankUpHeroFace.transform.localPosition = new Vector3(0, -protoHero.GroupData.nOffsetY, 0);
    }

    void SetRankUpHeroStandIcon(object obj)
    {
        ProtoHero protoHero = obj as ProtoHero;

        if (protoHero == null)
            return;
        m_RankUpHeroStand.pivot = UIWidget.Pivot.TopLeft;
        // The sprite sits at a fixed base of (0, -525) plus the group's centre offsets with a
        // top-left pivot; for example nCenterX 40 and nCenterY 300 put it at (40, -225, 0).
        m_RankUpHeroStand.transform.localPosition = new Vector3(0f, -525f, 0f) + new Vector3(protoHero.GroupData.nCenterX, protoHero.GroupData.nCenterY, 0);

        HeroDetailWnd.SetFaceEffect(_HERODATA_.GetData(protoHero.uXID), m_RankUpHeroStand.transform.parent, new Vector3(0f, -125f, 0f), true);
    }
    #endregion


    #region 请求进阶
    /// <summary>
    /// Does nothing with no hero selected or during the animation. With flag 38 unset it sends the
    /// request at once; otherwise it builds a confirmation that quotes the player's count of item
    /// 1003. The dialog wording depends on whether that count is above zero, and either way the
    /// "yes" answer calls EnterRankUpYes.
    /// </summary>
    void EnterRankUp(GameObject go)
    {
        if (m_RankUpHeroDBData == null)
            return;
        
        if (m_bPlayAnim)
            return;

        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG38))
        {
            EnterRankUpYes();
        }
        else
        {
            string name = _GAMEDATA_<uint, _ITEMDATA_>.GetData(1003).pName;
            // Searches every item the player owns for ID 1003; Find yields null when none is held,
            // which leaves the count at 0.
            DB_ITEM_DATA item = GData.PlayerParams.m_ItemDatas.Values.ToList<DB_ITEM_DATA>().Find(r => r.uXID == 1003);
            uint uImrate = 0;
            if (item == null)
            {
                uImrate = 0;
            }
            else
            {
                uImrate = item.uNum;
            }
            if (item != null && item.uNum > 0)
            {
                AlertYesNo.Create(this.transform, new Vector3(0f, 0f, -200f), string.Format(_STRINGDATA_.GetString(2003), _STRINGDATA_.GetString(1109), _GAMEDATA_<uint, _ITEMDATA_>.GetData(1003).pName, string.Empty)
                    + "\n" + string.Format(_STRINGDATA_.GetString(5499), name, uImrate.ToString())
                    + "\n" + _STRINGDATA_.GetString(4930), EnterRankUpYes, null, string.Empty, string.Empty, false, false, false);
            }
            else
            {
                AlertYesNo.Create(base.transform, new Vector3(0f, 0f, -200f),
                    string.Format(_STRINGDATA_.GetString(2001), C2M_RankUp.COST_MONEY, _STRINGDATA_.GetString(101), _STRINGDATA_.GetString(1109))
                    + "\n" + string.Format(_STRINGDATA_.GetString(5499), name, uImrate.ToString())
                    + "\n" + _STRINGDATA_.GetString(4930), EnterRankUpYes, null, string.Empty, string.Empty, false, true, false);
            }
        }
    }

    /// <summary>
    /// Repeats EnterRankUp's checks because the dialog can be answered later, after the selection
    /// was cleared or the animation started. It only posts the hero's unique ID and changes no
    /// local state.
    /// </summary>
    void EnterRankUpYes()
    {
        if (m_RankUpHeroDBData == null)
            return;

        if (m_bPlayAnim)
            return;

        C2M_RankUp rankUp = new C2M_RankUp();
        rankUp.lRankUpHeroUID = m_RankUpHeroDBData.lUniqID;
        NetworkTask.PostPacket(rankUp);
    }

    public DB_HERO_DATA GetRankUpHeroData()
    {
        return m_RankUpHeroDBData;
    }

    #endregion

    #region 进阶开始动画
    /// <summary>
    /// Public entry for the rank-up animation; the hero record passed in is what the window shows
    /// once the animation ends.
    /// </summary>
    public void AfterM2C_RankUp(DB_HERO_DATA RankUpHero)
    {
        StartCoroutine(AfterM2C_RankUpCo(RankUpHero));
    }

    /// <summary>
    /// Each stage runs a loop that recomputes t = elapsed / duration every frame and interpolates
    /// toward the stage's target. The whole sequence takes about three seconds or more, and the
    /// closing steps put the window back into its normal state.
    /// </summary>
    IEnumerator AfterM2C_RankUpCo(DB_HERO_DATA RankUpHero)
    {
        if (RankUpHero == null)
            yield break;

        if (m_bPlayAnim)
            yield break;

        m_bPlayAnim = true;
        m_AnimTextParent.gameObject.SetActive(false);
        m_AnimLightBall.SetActive(false);
        m_AnimBlack.gameObject.SetActive(true);
        //黑背景滑入
        float fStartTime = Time.time;
        float fPlayTime = 0.3f;
        // Slides the black overlay in from x=1024 to x=0 over 0.3 s; at 0.15 s, t is 0.5 and the
        // overlay sits at x=512.
        while (fStartTime + fPlayTime > Time.time)
        {
            float t = (Time.time - fStartTime) / fPlayTime;
            m_AnimBlack.transform.position = Vector3.Lerp(new Vector3(1024, 0, -109),
                                                          new Vector3(0, 0, -109), t);
            yield return new WaitForEndOfFrame();
        }
        // Material backgrounds switch to the "_p" sprite for the animation; the closing steps
        // switch them back.
        foreach (UISprite sprite in m_NeedItemIconBg)
        {
            sprite.spriteName = "bg_item_icon_p";
        }

        //材料聚中
        fStartTime = Time.time;
        fPlayTime = 0.2f;
        Vector3 v3Goal = new Vector3(73f, 0f, -3f);
        // Each material button moves from its grid cell (cellWidth * i) to the shared point (73,
        // 0, -3); with cellWidth 100, slot 2 starts at x=200.
        while (fStartTime + fPlayTime > Time.time)
        {
            float t = (Time.time - fStartTime) / fPlayTime;
            for (int i = 0; i < m_NeedItemBtn.Length; ++i )
            {
                m_NeedItemBtn[i].transform.localPosition = Vector3.Lerp(new Vector3(m_NeedItemGrid.cellWidth * i, 0f, -3f),
                                                                        v3Goal, t);
            }
            yield return new WaitForEndOfFrame();
        }

        //光球变小
        m_AnimLightBall.transform.localScale = new Vector3(2f, 2f, 1f);
        // The light ball appears on the first material button, so at least one button must exist.
        m_AnimLightBall.transform.position = m_NeedItemBtn[0].transform.position;
        m_AnimLightBall.SetActive(true);

        fStartTime = Time.time;
        fPlayTime = 0.2f;
        while (fStartTime + fPlayTime > Time.time)
        {
            // Shrinks the ball from scale 2 to 0.5 over 0.2 s.
            float t = (Time.time - fStartTime) / fPlayTime;
            m_AnimLightBall.transform.localScale = Vector3.Lerp(new Vector3(2f, 2f, 1f),
                                                                new Vector3(0.5f, 0.5f, 1f), t);
            yield return null;
        }

        //浪费滑动
        m_AnimLightBall.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        m_AnimTextParent.gameObject.SetActive(true);

        foreach (GameObject text in m_AnimText)
        {
            text.SetActive(false);
        }

        // The first animation text starts far off to the side and, after a 0.2 s delay, slides
        // from (750, 132) to (50, 132); m_AnimText must not be empty.
        m_AnimText[0].SetActive(true);
        m_AnimText[0].transform.localPosition = new Vector3(7050, 132, 0);
        TweenPosition TP_AnimText0 = m_AnimText[0].gameObject.AddComponent<TweenPosition>();
        TP_AnimText0.to = new Vector3(50, 132, 0);
        TP_AnimText0.from = TP_AnimText0.to + new Vector3(700, 0, 0);
        TP_AnimText0.duration = 0.2f;
        TP_AnimText0.delay = 0.2f;

        GData.soundManager.PlaySound("purified_success", "ResDATA/SOUND", false);
        //隐藏材料
        m_NeedItemGrid.gameObject.SetActive(false);

        //光球移动
        fStartTime = Time.time;
        fPlayTime = 0.3f;
        // The ball flies from where it is to the select button's world position, 10 units nearer
        // the camera on z.
        v3Goal = m_SelectRankUpBtn.transform.position + new Vector3(0, 0, -10);
        Vector3 v3Start = m_AnimLightBall.transform.position;
        while (fStartTime + fPlayTime > Time.time)
        {
            float t = (Time.time - fStartTime) / fPlayTime;
            m_AnimLightBall.transform.position = Vector3.Lerp(v3Start, v3Goal, t);
            yield return new WaitForEndOfFrame();
        }

        //显示光效，头像
        m_AnimLightBall.transform.localScale = new Vector3(2f, 2f, 1f);
        m_RankUpHeroFaceEffect.SetActive(true);
        m_RankUpHeroFaceBg.gameObject.SetActive(true);
        m_AnimLightBall.gameObject.SetActive(false);
        TweenAlpha TA_HeroFaceBg = m_RankUpHeroFaceBg.gameObject.AddComponent<TweenAlpha>();
        TA_HeroFaceBg.from = 1.0f;
        TA_HeroFaceBg.to = 0.0f;
        TA_HeroFaceBg.duration = 0.5f;
        SetRankUpHero(RankUpHero);
        m_RankUpHeroFace.spriteName = "c-00";
        m_RankUpHeroFace.MakePixelPerfect();

        //浪费飘字
        yield return new WaitForSeconds(0.3f);
        // Texts 1 and up appear one every 0.5 s, each scaling from 10 to 1, fading from 0.5 to 1
        // and sliding in; only indices 1 to 3 get explicit positions.
        for (int i = 1; i < m_AnimText.Length; ++i)
        {
            m_AnimText[i].SetActive(true);
            TweenPosition TP_AnimText = m_AnimText[i].gameObject.AddComponent<TweenPosition>();
            TP_AnimText.duration = 0.2f;
            TweenScale TS_AnimText = m_AnimText[i].gameObject.AddComponent<TweenScale>();
            TS_AnimText.from = new Vector3(10f, 10f, 1f);
            TS_AnimText.to = new Vector3(1f, 1f, 1f);
            TS_AnimText.duration = 0.2f;
            TweenAlpha TA_AnimText = m_AnimText[i].gameObject.AddComponent<TweenAlpha>();
            TA_AnimText.from = 0.5f;
            TA_AnimText.to = 1.0f;
            TA_AnimText.duration = 0.2f;
            if (i == 1)
            {
                TP_AnimText.to = new Vector3(-5, 180, -1);
                TP_AnimText.from = TP_AnimText.to + new Vector3(-600, 0, -200);
            }
            else if( i== 2)
            {
                TP_AnimText.to = new Vector3(106, 178, -1);
                TP_AnimText.from = TP_AnimText.to + new Vector3(0, 0, -200);
            }
            else if( i == 3)
            {
                TP_AnimText.to = new Vector3(223, 174, -1);
                TP_AnimText.from = TP_AnimText.to + new Vector3(600, 0, -200);
            }
            yield return new WaitForSeconds(0.5f);
        }

        // Closing steps: Reposition puts the material buttons back into their grid cells after
        // they were moved to the centre. The backgrounds, portrait sprite and overlays are
        // restored, and SetRankUpHero runs again to show the new counts before m_bPlayAnim is
        // cleared.
        yield return new WaitForSeconds(0.5f);
        m_NeedItemGrid.gameObject.SetActive(true);
        m_NeedItemGrid.Reposition();
        foreach (UISprite sprite in m_NeedItemIconBg)
        {
            sprite.spriteName = "bg_item_icon";
        }
        m_RankUpHeroFace.spriteName = "w-00";
        m_RankUpHeroFace.MakePixelPerfect();
        m_AnimTextParent.gameObject.SetActive(false);
        m_AnimBlack.gameObject.SetActive(false);
        m_RankUpHeroFaceBg.gameObject.SetActive(false);
        m_RankUpHeroFaceEffect.SetActive(false);

        SetRankUpHero(RankUpHero);
        m_bPlayAnim = false;

        yield break;
    }
    #endregion

    /// <summary>
    /// Showing activates the window if needed, closes any selector, sets the screen title and
    /// background, starts the music and clears the selection through Init(null). Hiding deactivates
    /// it, which runs OnDisable.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (bShow == true)
        {
            if(this.gameObject.activeSelf == false)
            {
                this.gameObject.SetActive(true);
            }
            if( m_SelectWnd != null)
            {
                Destroy(m_SelectWnd.gameObject);
            }
            MainScreen.self.ChangeTitleAndBg(1109u, "mainscreen_title_blue", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);
            Init(null);

        }
        else
        {
            if (this.gameObject.activeSelf == true)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    #region 进阶材料,物品详细
    /// <summary>
    /// Fixed-slot wrappers mapping ClickItem1 to ClickItem5 onto slots 0 to 4.
    /// </summary>
    void ClickItem1(GameObject go)
    {
        ClickItem(0);
    }
    void ClickItem2(GameObject go)
    {
        ClickItem(1);
    }
    void ClickItem3(GameObject go)
    {
        ClickItem(2);
    }
    void ClickItem4(GameObject go)
    {
        ClickItem(3);
    }
    void ClickItem5(GameObject go)
    {
        ClickItem(4);
    }

    /// <summary>
    /// Turns the button name into a zero-based slot, so a button named "3" opens slot 2; a name
    /// that is not a number makes Convert.ToInt32 throw.
    /// </summary>
    void ClickItembyItemID(GameObject go)
    {
        ClickItem(Convert.ToInt32(go.name) - 1);
    }

    /// <summary>
    /// Looks up the item for the slot from the current hero's rank-up list and returns if it has no
    /// data. Otherwise it creates the item tip window or re-activates the existing one, and fills
    /// it with equipment data for equipment items or item data for all others.
    /// </summary>
    void ClickItem(int index)
    {
        ProtoHero srcHeroData = new ProtoHero(m_RankUpHeroDBData);
        _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(srcHeroData.XmlData.uRankUpItems[index]);
        if (itemData == null)
            return;
        if (GeneralWnd<ItemTipWnd>.m_Self == null)
        {
            ItemTipWnd.Create(this.transform, new Vector3(0, 0, -150));
            if( itemData.cType != (byte)DB_ITEM_DATA.ITEMTYPE.EQUIPITEM )
            {
                GeneralWnd<ItemTipWnd>.m_Self.SetItemData(itemData);
            }
            else
            {
                GeneralWnd<ItemTipWnd>.m_Self.SetEquipData(itemData);
            }
        }
        else
        {
            NGUITools.SetActive(GeneralWnd<ItemTipWnd>.m_Self.gameObject, true);
            if (itemData.cType != (byte)DB_ITEM_DATA.ITEMTYPE.EQUIPITEM)
            {
                GeneralWnd<ItemTipWnd>.m_Self.SetItemData(itemData);
            }
            else
            {
                GeneralWnd<ItemTipWnd>.m_Self.SetEquipData(itemData);
            }
        }
            
        // Registers the tip window with the back-key handling so a back press can close it.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ITEM_TIP_WND);
    }
    #endregion
}
