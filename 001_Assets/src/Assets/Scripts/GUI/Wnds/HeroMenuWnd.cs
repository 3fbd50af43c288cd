/*
 * Shows a menu for one hero record and routes its buttons to sub-windows or server requests.
 * UpdateData fills the labels and icons and decides which buttons are visible from player level,
 * system switch flags and sell rules. Most buttons slide this menu out through
 * MainScreen.ShowMenu, and OpenCallBack then hides it and opens the matching window through
 * OpenWndCallBack. The selected record is kept in a static field, so every instance and every
 * callback reads the same hero. Selling shows a yes/no dialog first, and that dialog is destroyed
 * whenever the menu is disabled or shown again.
 */
using System.Linq;
using UnityEngine;

public class HeroMenuWnd : GeneralWnd<HeroMenuWnd>
{
    public enum SubsetType : byte
    {
        LEVEL_UP,               // 升级
        MAX_LEVEL_UP,           // 升到满级
        EQUIPMENT,              // 装备
        RANK_UP,                // 升阶
        DETAIL,                 // 详情
        SELL,                   // 解雇
        EXPLODE,                // 专属神器
    }

    public UILabel m_HeroLv;
    public UILabel m_HeroName;
    public UILabel m_HeroCost;
    public UISprite m_HeroFace;
    public UISprite m_HeroRank;
    public UISprite m_HeroJob;
    public UILabel m_HeroAttrib_HP;
    public UILabel m_HeroAttrib_ATK;
    public UILabel m_HeroAttrib_DEF;

    /// <summary>
    /// Button slots by index: 0 level up, 1 hidden in Start, 2 and 3 shown by level, 2 equipment, 3
    /// rank up, 4 detail, 5 sell, 6 exclusive item. Start reads indexes 0 to 6, so the array needs
    /// at least seven entries.
    /// </summary>
    public UIButton[] m_Btns;

    /// <summary>
    /// Static, so it is shared across instances and stays set after this window is hidden.
    /// ObjShow(bool) uses its lUniqID to fetch a fresh copy.
    /// </summary>
    public static TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA m_HeroDBData;

    /// <summary>
    /// At most one confirmation dialog is kept. Any older one is destroyed before a new one is
    /// created, and again on disable or re-show.
    /// </summary>
    private AlertYesNo m_YesNoWnd;

    void Start()
    {
        UIEventListener.Get(m_Btns[0].gameObject).onClick = OnClickBtn01;
        // BUFF 等級提升按鈕被移除
        m_Btns[1].gameObject.SetActive(false);
        UIEventListener.Get(m_Btns[2].gameObject).onClick = OnClickBtn03;
        UIEventListener.Get(m_Btns[3].gameObject).onClick = OnClickBtn04;
        UIEventListener.Get(m_Btns[4].gameObject).onClick = OnClickBtn05;
        UIEventListener.Get(m_Btns[5].gameObject).onClick = OnClickBtn06;
        UIEventListener.Get(m_Btns[6].gameObject).onClick = OnClickBtn07;
    }

    void OnDisable()
    {
        if (m_YesNoWnd != null)
        {
            GameObject.DestroyImmediate(m_YesNoWnd.gameObject);
        }
    }
    /// <summary>
    /// 更新目前信息
    /// </summary>
    /// <param name="heroDBData"></param>
    public void UpdateData(TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA heroDBData)
    {
        // A null record hides the menu instead of showing stale data. ObjShow(bool) relies on this
        // when the hero is no longer in the player's list.
        if (heroDBData == null)
        {
            gameObject.SetActive(false);
            return;
        }
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
        m_HeroDBData = heroDBData;

        // 在這裡 做 送阿部的條件
        m_Btns[2].gameObject.SetActive(GData.PlayerParams.CheckSystemSwitchFlag(TELRELIN.Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SYS_SW_SENDING_ABE) && GData.PlayerParams.m_SelfData.nLevel >= 25);

        // 依照等級 移除綠人魔劍的按鈕
        m_Btns[3].gameObject.SetActive((GData.PlayerParams.m_SelfData.nLevel >= 5));

        TELRELIN.GameData.ProtoHero pHeroData = new TELRELIN.GameData.ProtoHero(heroDBData);
        // A second hero is built from only the type id and level, to act as the baseline for the
        // stat labels below.
        TELRELIN.GameData.ProtoHero pHero = new TELRELIN.GameData.ProtoHero(heroDBData.uXID, heroDBData.nLevel, TELRELIN.GameData.CTeamPos.POS_NONE);

        m_HeroLv.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(179), pHeroData.nLevel);
        m_HeroName.text = pHeroData.XmlData.pName;
        m_HeroCost.text = TELRELIN.GameData._STRINGDATA_.GetString(178) + ":" + pHeroData.XmlData.uCost;

        // The face starts at zero scale. SetHeroIcon runs once the icon has loaded.
        m_HeroFace.transform.localScale = new Vector3(0, 0, 1);
        m_HeroFace.LoadAndSetIconEx(pHeroData.GroupData.uSDPicID + "w-00", pHeroData.GroupData.pPicPath, "ResDATA/MERC_PIC/" + pHeroData.GroupData.pPicPath + "/", SetHeroIcon, pHeroData);
        m_HeroRank.spriteName = TELRELIN.GameData._HERODATA_.GetPicName(pHeroData.XmlData.cRank, GData.GetCountry().ToString());
        // Only attributes 1 to 3 set a job icon. Any other value leaves the previous hero's icon
        // in place.
        switch (pHeroData.XmlData.cAttrib)
        {
            case 1: m_HeroJob.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/", true); break;
            case 2: m_HeroJob.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/", true); break;
            case 3: m_HeroJob.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/", true); break;
        }
        // When any reinforcement value is non-zero, the label shows the baseline plus an NGUI
        // colour-tagged difference. For example, a full HP of 1200 over a baseline of 1000 shows
        // "1000[00FF2F]+200". Otherwise it shows the full value alone.
        m_HeroAttrib_HP.text = (pHeroData.uWReinHP > 0 || pHeroData.uAReinHP > 0) ? pHero.nHPMax.ToString() + "[00FF2F]+" + (pHeroData.nHPMax - pHero.nHPMax).ToString() : pHeroData.nHPMax.ToString();
        m_HeroAttrib_ATK.text = (pHeroData.uWReinATK > 0 || pHeroData.uAReinATK > 0) ? pHero.nATK.ToString() + "[00FF2F]+" + (pHeroData.nATK - pHero.nATK).ToString() : pHeroData.nATK.ToString();
        m_HeroAttrib_DEF.text = (pHeroData.uWReinDEF > 0 || pHeroData.uAReinDEF > 0) ? pHero.nDEF.ToString() + "[00FF2F]+" + (pHeroData.nDEF - pHero.nDEF).ToString() : pHeroData.nDEF.ToString();

        m_Btns[5].gameObject.SetActive(heroDBData.CanFire() && TELRELIN.GameData._HERODATA_.CanDelete(heroDBData.uXID) && TELRELIN.GameData._HERODATA_.CanSell(heroDBData.uXID));                                    // 依據是否可以解雇 顯示出按鈕

        // Uses the same three sell checks as button 5, plus a system switch flag and player level
        // 35 or higher.
        bool showSharpBtnFlag = GData.PlayerParams.CheckSystemSwitchFlag(TELRELIN.Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SHARP_WEAPONS_OPEN) && (GData.PlayerParams.m_SelfData.nLevel >= 35) && heroDBData.CanFire() && TELRELIN.GameData._HERODATA_.CanDelete(heroDBData.uXID) && TELRELIN.GameData._HERODATA_.CanSell(heroDBData.uXID);
        m_Btns[6].gameObject.SetActive(showSharpBtnFlag);
    }

    /// <summary>
    /// 設置英雄圖片
    /// </summary>
    /// <param name="obj"></param>
    private void SetHeroIcon(object obj)
    {
        TELRELIN.GameData.ProtoHero pData = obj as TELRELIN.GameData.ProtoHero;
        if (pData != null)
        {
            // Shrinks whatever scale the icon load left by 0.8. The y position then moves by 0.8
            // of the group's offset, so an nOffsetY of 20 gives y = 33 - 16 = 17.
            m_HeroFace.transform.localScale = new Vector3(m_HeroFace.transform.localScale.x * 0.8f, m_HeroFace.transform.localScale.y * 0.8f, m_HeroFace.transform.localScale.z);
            m_HeroFace.transform.localPosition = new Vector3(-129, 33 - pData.GroupData.nOffsetY * 0.8f, -5);
        }
    }

    private void OnClickBtn01(GameObject go)
    {
        OnClickBtn(SubsetType.LEVEL_UP);
    }

    private void OnClickBtn03(GameObject go)
    {
        OnClickBtn(SubsetType.EQUIPMENT);
    }

    private void OnClickBtn04(GameObject go)
    {
		TELRELIN.GameData.ProtoHero tmpHeroData = new TELRELIN.GameData.ProtoHero(m_HeroDBData);
		// With no XML data the click does nothing. A zero uRankUp means the hero cannot rank up,
		// so a note is shown and no packet is sent.
		if(null == tmpHeroData.XmlData)
			return;
		
		if(0 == tmpHeroData.XmlData.uRankUp)
		{
			Oblefen.Tasks.MainTask.m_MainTask.SendNote(1138, null);
			return;
		}
        
        TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ReloadItemData p = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ReloadItemData();
        // Rank up asks the server to reload item data first. The window opens only from the reply
        // callback.
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(p, OnClickBtn04_2);
    }

    private void OnClickBtn04_2(bool bState, object param)
    {
        // A failed reply does nothing. On success, players below level 5 get a note with "5"
        // formatted in, and the window does not open.
        if (bState)
        {

            if (GData.PlayerParams.m_SelfData.nLevel < 5)
            {
                MainScreen.SendNote(string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(5705).pString, "5"));
                return;
            }

            OnClickBtn(SubsetType.RANK_UP);
        }
    }

    private void OnClickBtn05(GameObject go)
    {
        // Any existing detail window is destroyed first, so only one is open.
        if (HeroDetailWnd.m_Self != null)
            HeroDetailWnd.DestroyWnd();

        HeroDetailWnd.Create(MainScreen.self.transform.parent, new Vector3(0, 0, -1350), m_HeroDBData, true, true, false);
    }

    private void OnClickBtn06(GameObject go)
    {
        // These checks are repeated at click time because the static record may have changed since
        // the button's visibility was last set. CanDelete is not checked here.
        if (m_HeroDBData == null)
            return;
        if (!m_HeroDBData.CanFire())
            return;
        if (!TELRELIN.GameData._HERODATA_.CanSell(m_HeroDBData.uXID))
            return;

        TELRELIN.GameData.ProtoHero pHeroData = new TELRELIN.GameData.ProtoHero(m_HeroDBData);
        int nCharm = TELRELIN.GameData._HERODATA_.GetCharm(m_HeroDBData);
        if (m_YesNoWnd != null)
        {
            GameObject.DestroyImmediate(m_YesNoWnd.gameObject);
        }
        // Ranks 2 and below use the shorter message with the sell price. Higher ranks use a
        // message that also includes the rank and the charm value.
        if (pHeroData.XmlData.cRank <= 2)
        {
            m_YesNoWnd = AlertYesNo.Create(this.transform,
                                                                new Vector3(0, 0, -200),
                                                                string.Format(TELRELIN.GameData._STRINGDATA_.GetString(1126), 1, pHeroData.XmlData.SellPrice()),
                                                                SendSellHero);
        }
        else
        {
            m_YesNoWnd = AlertYesNo.Create(this.transform,
                                                                new Vector3(0, 0, -200),
                                                                string.Format(TELRELIN.GameData._STRINGDATA_.GetString(1127), 1, pHeroData.XmlData.cRank, pHeroData.XmlData.SellPrice(), nCharm),
                                                                SendSellHero);
        }
    }

    private void OnClickBtn07(GameObject go)
    {
        OnClickBtn(SubsetType.EXPLODE);
    }

    private void OnClickBtn(SubsetType type)
    {
        // Slides this menu 800 units left. The type is passed through as the callback argument
        // that OpenCallBack receives.
        MainScreen.self.ShowMenu(
            gameObject, new Transform[] { transform },
            Enumerable.Repeat(new Vector3(-800f, 0f, 0f), 1).ToArray(),
            false, false,
            OpenCallBack, type);
    }

    void OpenCallBack(params object[] objs)
    {
        if (objs == null || objs.Length == 0)
            return;

        gameObject.SetActive(false);

        // The type arrives boxed as a SubsetType. Unboxing it to byte works only because byte is
        // the enum's underlying type, so changing that type would make this cast throw.
        OpenWndCallBack((SubsetType)(byte)objs[0]);
    }

    private void SendSellHero()
    {
        // Checked again because the record can change while the dialog is open. The packet carries
        // a single-element id array and has no reply callback.
        if (m_HeroDBData == null)
            return;
        if (!m_HeroDBData.CanFire())
            return;

        TELRELIN.Network.Protocols.GameClient.GameServer.C2M_FireHero p = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_FireHero();
        p.lUniqID = new long[] { m_HeroDBData.lUniqID };
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(p);
    }

    public void ObjShow(bool bShow)
    {
        TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA tempHeroData = null;
        // Looks up the latest copy of the hero by unique id. If the hero is gone, tempHeroData
        // stays null and UpdateData hides the menu.
        GData.PlayerParams.m_HeroDatas.TryGetValue(m_HeroDBData.lUniqID, out tempHeroData);

         ObjShow(bShow, tempHeroData);
    }


    public void ObjShow(bool bShow, TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA heroDBData)
    {
        gameObject.SetActive(bShow);
        if (bShow)
        {
            if (m_YesNoWnd != null)
            {
                GameObject.DestroyImmediate(m_YesNoWnd.gameObject);
            }

            // Places the menu 50 units in front of its parent on z before sliding it in from an
            // 800-unit offset.
            transform.position = transform.parent.position + new Vector3(0, 0, -50);

            MainScreen.self.ShowMenu(
                gameObject, new Transform[] { transform },
                Enumerable.Repeat(new Vector3(800f, 0f, 0f), 1).ToArray(),
                true, false, null, null);
            // Runs after ShowMenu, so the menu is already active when its contents are filled.
            UpdateData(heroDBData);
        }
    }
    /// <summary>
    /// 由於動畫並不接著 背景圖片更換 所以用這個判斷
    /// </summary>
    /// <param name="type"></param>
    public void OpenWndCallBack(SubsetType type)
    {
        // Each opening case pairs the hero menu with the new window in the back-key stack, so Back
        // returns here.
        switch (type)
        {
            case SubsetType.LEVEL_UP:
                MainScreen.self.OpenHeroLevelUpWnd(m_HeroDBData);
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.HERO_MENU_WND, BackKeys.BackBtnType.HERO_LEVEL_UP_WND);
                break;
            case SubsetType.MAX_LEVEL_UP:
                // Sets a static level-up type on HeroLevelUpWnd before opening, so the shared
                // level-up window switches to its max-level mode.
                HeroLevelUpWnd.m_Type = TELRELIN.Network.Protocols.GameClient.GameServer.C2M_LevelUpHero.HeroLeveUpType.HERO_LEVEL_UP_MAX;
                MainScreen.self.OpenHeroLevelUpWnd(m_HeroDBData);
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.HERO_MENU_WND, BackKeys.BackBtnType.HERO_LEVEL_UP_WND);
                break;
            case SubsetType.EQUIPMENT:
                MainScreen.self.OpenEquipWnd(m_HeroDBData);
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.HERO_MENU_WND, BackKeys.BackBtnType.EQUIP_WND);
                break;
            case SubsetType.RANK_UP:
                MainScreen.self.OpenHeroRankUpWnd(m_HeroDBData);
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.HERO_MENU_WND, BackKeys.BackBtnType.HERO_RANK_UP_WND);
                break;
            case SubsetType.DETAIL:
                break;
            case SubsetType.SELL:
                // Steps back only when the top back-key entry is this menu, so no other window
                // gets closed.
                if (BackKeys.self.GetChildType() == BackKeys.BackBtnType.HERO_MENU_WND)
                    BackKeys.self.PlayBack(null);
                break;
            case SubsetType.EXPLODE:
                MainScreen.self.OpenHeroExplodeWnd(m_HeroDBData);
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.HERO_MENU_WND, BackKeys.BackBtnType.HERO_EXPLODE_WND);
                break;
        }
    }
}
