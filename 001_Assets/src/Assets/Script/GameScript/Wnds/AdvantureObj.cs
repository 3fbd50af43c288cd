/*
 * Runs one adventure slot in the adventure window: it shows the chosen map and hero, counts down a
 * running adventure, and posts start, speed-up, cancel and claim requests to the server. The
 * caller fills m_nGroupID, m_HeroDBData, m_AdvantureData or m_AdvantureDBData and then calls
 * SetData, or sends picks in through SetMap and SetHero. Both of those call BothSetData to find
 * the level-specific adventure entry once a group and a hero are known. A non-null
 * m_AdvantureDBData means the slot is running, and Update then polls CheckIsFinish until the
 * finish time passes, which sets m_bFinish and turns the button into its claim state. The button
 * handlers check CanAction and only post packets or open dialogs; none of them changes the slot's
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using UnityEngine;

/// <summary>
/// 冒险物件，抽出来做个独立的Object
/// </summary>
public class AdvantureObj : MonoBehaviour
{
    public UISprite m_Map;
    public UISprite m_Reward;
    public UISprite m_HeroPic;
    public UISprite m_AdvanturePic;
    public UISprite m_EndMarkPic;
    public UISpriteAnimation m_HeroPicAnim;
    public UILabel m_Title;
    public UILabel m_GoOrGetBtnName;
    public UILabel m_Time;
    public UILabel m_Exp;
    public UIImageButton m_GoOrGetBtn;

    public GameObject m_EndMark;
    public GameObject m_CanNotClickShow;
    public GameObject m_ClickOpenSelectHeroWnd;
    public GameObject m_WaitFinishShow;
    public GameObject m_CancelBtn;
    public GameObject m_AddSpeedBtn;
    public GameObject m_ItemTipBtn;

    /// <summary>
    /// Callbacks raised with this slot's GameObject when the map or hero area is clicked while no
    /// adventure is running; a null callback is skipped.
    /// </summary>
    public UIEventListener.VoidDelegate m_ClickMap;
    public UIEventListener.VoidDelegate m_ClickHero;

    /// <summary>
    /// Hero chosen for the slot; CanAction requires it, and its level and unique ID feed the config
    /// lookup and the start request.
    /// </summary>
    public DB_HERO_DATA m_HeroDBData;
    /// <summary>
    /// Server record of a running adventure in this slot; a non-null value switches SetData to the
    /// running display and turns on countdown polling in Update.
    /// </summary>
    public DB_ADVANTURE_DATA m_AdvantureDBData;
    /// <summary>
    /// Config entry for the group at the hero's level, filled in by BothSetData or by the running
    /// branch of SetData.
    /// </summary>
    public _ADVANTRUE_ m_AdvantureData;
    public ShowItem m_ShowItemTip;

    /// <summary>
    /// Selected adventure group; 0 means no map has been chosen yet.
    /// </summary>
    public int m_nGroupID;
    /// <summary>
    /// Slot index sent with every request this object posts.
    /// </summary>
    public byte m_cIndex;

    /// <summary>
    /// Set once the countdown reaches zero; it stops Update from polling and lets GoOrGetBtn claim
    /// the reward.
    /// </summary>
    private bool m_bFinish = false;

    void Start()
    {
        // Binds the four buttons to their handlers once; OpenSelectAdvantureMapWnd and
        // OpenSelectHeroWnd are not bound here.
        UIEventListener.Get(m_GoOrGetBtn.gameObject).onClick = GoOrGetBtn;
        UIEventListener.Get(m_AddSpeedBtn.gameObject).onClick = AddSpeed;
        UIEventListener.Get(m_CancelBtn.gameObject).onClick = IsRemoveAdvanture;
        UIEventListener.Get(m_ItemTipBtn).onClick = ShowItemTip;
    }

    void Update()
    {
        // Polls every frame, but only while an adventure is running and not yet marked finished.
        if (m_AdvantureDBData != null && m_bFinish == false)
            CheckIsFinish();
    }

    void ShowItemTip(GameObject Obj)
    {
        // Looks up the reward item of the current config; no tip opens if the item has no data.
        _ITEMDATA_ temItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_AdvantureData.uItemID);
        if (temItemData == null) return;
        // Creates the tip window on first use and otherwise reactivates the existing one; in both
        // cases cType 2 is shown through SetEquipData and every other type through SetItemData.
        if (GeneralWnd<ItemTipWnd>.m_Self == null)
        {
            ItemTipWnd.Create(MainScreen.self.transform.gameObject.transform, new Vector3(0f, 0f, -150f));
            if (temItemData.cType != 2)
                GeneralWnd<ItemTipWnd>.m_Self.SetItemData(temItemData);
            else
                GeneralWnd<ItemTipWnd>.m_Self.SetEquipData(temItemData);
        }
        else
        {
            NGUITools.SetActive(GeneralWnd<ItemTipWnd>.m_Self.gameObject, true);
            if (temItemData.cType != 2)
                GeneralWnd<ItemTipWnd>.m_Self.SetItemData(temItemData);
            else
                GeneralWnd<ItemTipWnd>.m_Self.SetEquipData(temItemData);
        }
        // Adds the tip window to the back-key list after it is shown.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ITEM_TIP_WND);
    }

    string GetTimeShow(DateTime Time)
    {
        // Pads each field to two digits, so 3:05:09 becomes "03:05:09"; only the hour, minute and
        // second are read, so any day part of the value is not shown.
        string nHour = Time.Hour < 10 ? "0" + Time.Hour : Time.Hour.ToString();
        string nMinute = Time.Minute < 10 ? "0" + Time.Minute : Time.Minute.ToString();
        string nSecond = Time.Second < 10 ? "0" + Time.Second : Time.Second.ToString();
        return nHour + ":" + nMinute + ":" + nSecond;
    }

    void CheckIsFinish()
    {
        // Remaining time in ticks; reading it as a DateTime counted from year 1 makes its clock
        // fields match the remaining duration, so 90 minutes left shows 01:30:00.
        long nTime = m_AdvantureDBData.lFinishTime - GData.PlayerParams.GetServerTimeTicks();
        if (nTime > 0)
        {
            DateTime tempTime = new DateTime(nTime);
            m_Time.text = GetTimeShow(tempTime);
        }
        else
        {
            // At or past the finish time the claim button replaces the countdown, the clock is
            // fixed at 00:00:00, and m_bFinish stops further polling.
            SetGetBtn();
            DateTime tempTime = new DateTime(1, 1, 1, 0, 0, 0);
            m_Time.text = GetTimeShow(tempTime);
            m_bFinish = true;
        }
    }

    void AddSpeed(GameObject Obj)
    {
        // Asks for confirmation only while an adventure is running; the dialog lists the price of
        // special product 6002 and how many of item 1011 the player owns, and Yes posts the
        // speed-up request.
        if (!CanAction()) return;
        if (m_AdvantureDBData != null)
        {
            string itemName = _GAMEDATA_<uint, _ITEMDATA_>.GetData(1011).pName;
            // The owned count is 0 when the player has no stack of item 1011.
            DB_ITEM_DATA data = GData.PlayerParams.m_ItemDatas.Values.ToList().Find((DB_ITEM_DATA r) => { return r.uXID == 1011; });
            uint num = 0;
            if (data == null)
            {
                num = 0;
            }
            else
            {
                num = data.uNum;
            }
            AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f),
                string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4319).pString, GData.PlayerParams.GetSpecialProduct(6002).uShopProductPrice.ToString(), _GAMEDATA_<uint, _STRINGDATA_>.GetData(102).pString)
                + "\n" + string.Format(_STRINGDATA_.GetString(5499), itemName, num.ToString()) + "\n" + _STRINGDATA_.GetString(4930),
                UsePointFinishAdvanture, null, _GAMEDATA_<uint, _STRINGDATA_>.GetData(46).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(47).pString);
        }
    }

    void UsePointFinishAdvanture()
    {
        NetworkTask.PostPacket(new C2M_UsePointFinishAdvanture() { cIndexs = m_cIndex });
    }

    void IsRemoveAdvanture(GameObject Obj)
    {
        // Uses the same running-adventure guard as AddSpeed; Yes posts the cancel request for this
        // slot.
        if (!CanAction()) return;
        if (m_AdvantureDBData != null)
        {
            AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f),
                _GAMEDATA_<uint, _STRINGDATA_>.GetData(4320).pString,
                RemoveAdvanture, null, _GAMEDATA_<uint, _STRINGDATA_>.GetData(46).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(47).pString);
        }
    }

    void RemoveAdvanture()
    {
        NetworkTask.PostPacket(new C2M_RemoveAdvanture() { cIndex = m_cIndex });
    }

    public bool CanAction()
    {
        // Returns true only with a hero, a non-zero group and a resolved config; a running slot
        // passes once SetData has filled these from the server record.
        if (m_HeroDBData == null) return false;
        if (m_nGroupID == 0 || m_AdvantureData == null) return false;
        return true;
    }

    /// <summary>
    /// Acts in three states: an idle slot starts an adventure, a finished one claims the reward,
    /// and a running but unfinished one does nothing.
    /// </summary>
    void GoOrGetBtn(GameObject Obj)
    {
        if (!CanAction()) return;
        if (m_AdvantureDBData == null)
        {
            // Item-cost adventures first confirm the price of the special product named by
            // nCostNum and show the owned count of item 1012; other cost types start without a
            // dialog.
            if (m_AdvantureData.cCostType == _ADVANTRUE_.CostType.Item)
            {
                string itemName = _GAMEDATA_<uint, _ITEMDATA_>.GetData(1012).pName;
                DB_ITEM_DATA data = GData.PlayerParams.m_ItemDatas.Values.ToList().Find((DB_ITEM_DATA r) => { return r.uXID == 1012; });
                uint num = 0;
                if (data == null)
                {
                    num = 0;
                }
                else
                {
                    num = data.uNum;
                }
                AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f),
                    string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4318).pString, GData.PlayerParams.GetSpecialProduct((uint)m_AdvantureData.nCostNum).uShopProductPrice.ToString(), _GAMEDATA_<uint, _STRINGDATA_>.GetData(102).pString)
                    + "\n" + string.Format(_STRINGDATA_.GetString(5499), itemName, num.ToString()) + "\n" + _STRINGDATA_.GetString(4930),
                    StartAdvanture, null, _GAMEDATA_<uint, _STRINGDATA_>.GetData(46).pString, _GAMEDATA_<uint, _STRINGDATA_>.GetData(47).pString);
            }
            else
            {
                StartAdvanture();
            }
        }
        else if (m_bFinish == true)
        {
            // Claiming is refused with a warning while the inventory is full, and no request is
            // sent.
            if (GData.PlayerParams.IsItemFull())
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0f, 0f, -1500f), _STRINGDATA_.GetString(4917), null, false);
                return;
            }
            NetworkTask.PostPacket(new C2M_FinishAdvanture() { cIndexs = new byte[] { m_cIndex } });
        }
    }

    void StartAdvanture()
    {
        // Sends one-element arrays, pairing the hero, group and slot by position.
        NetworkTask.PostPacket(new C2M_StartAdvanture()
        {
            lHeroUniqIDs = new long[] { m_HeroDBData.lUniqID }
            ,
            nGroupIDs = new int[] { m_nGroupID }
            ,
            cIndexs = new byte[] { m_cIndex }
        });

    }

    public void OpenSelectAdvantureMapWnd(GameObject Obj)
    {
        // Map selection is offered only while the slot is idle; OpenSelectHeroWnd uses the same
        // rule.
        if (m_AdvantureDBData == null)
        {
            if (m_ClickMap != null)
                m_ClickMap(gameObject);
        }
    }

    public void OpenSelectHeroWnd(GameObject Obj)
    {
        if (m_AdvantureDBData == null)
        {
            if (m_ClickHero != null)
                m_ClickHero(gameObject);
        }
    }

    public void SetData()
    {
        // Clears the reward and end mark first, so every branch starts from an empty reward
        // display.
        NoShowReward();
        m_EndMark.SetActive(false);
        if (m_AdvantureDBData == null)
        {
            // Idle slot: resets m_bFinish so that a later run is polled again.
            m_bFinish = false;
            m_WaitFinishShow.SetActive(false);
            // With any part missing, the slot shows what is known next to the non-clickable
            // display: a blank map and title when there is no group, otherwise the config or the
            // group's first entry.
            if (m_nGroupID == 0 || m_HeroDBData == null || m_AdvantureData == null)
            {
                if (m_nGroupID == 0)
                {
                    m_Map.spriteName = MapName.advanture_null.ToString();
                    m_Title.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4302).pString;
                }
                else
                {
                    SetTitleNameAndMap(m_AdvantureData ?? _ADVANTRUE_.AdvantureGroupList[m_nGroupID][0]);
                }
                SetCanNotGoBtn();
            }
            else
            {
                // With all parts present, it finds the level config, then sets the title, the map
                // and the go button.
                BothSetData();
                SetTitleNameAndMap(m_AdvantureData);
                SetGoBtn();
            }
        }
        else
        {
            // Running slot: hero and config are rebuilt from the server record, overwriting
            // earlier values; a null config returns early and leaves the reward area empty.
            m_HeroDBData = GData.PlayerParams.m_HeroDatas[m_AdvantureDBData.lHeroUniqueID];
            m_AdvantureData = _ADVANTRUE_.GetAdvantureData((int)m_AdvantureDBData.uAdvantureGroupID, m_HeroDBData.nLevel);
            if (m_AdvantureData == null) return;
            m_nGroupID = m_AdvantureData.nGroup;
            _HERODATA_ HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_HeroDBData.uXID);

            _HEROGROUPDATA_ HeroGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(HeroData.uPicid);
            // Running heroes use the "r-" frame prefix, while picks made in SetHero use "w-".
            m_HeroPic.LoadAndSetIconEx(HeroGroupData.uSDPicID + "r-00", HeroGroupData.pPicPath, "ResDATA/MERC_PIC/" + HeroGroupData.pPicPath + "/", false, true);
            m_HeroPicAnim.namePrefix = HeroGroupData.uSDPicID + "r-";
            m_HeroPic.transform.parent.transform.localPosition = new Vector3(-270, m_HeroPic.transform.parent.transform.localPosition.y, -3);
            // Lowers the picture by the hero's nOffsetY plus 88, so an offset of 12 gives a local
            // y of -100.
            m_HeroPic.transform.localPosition = new Vector3(m_HeroPic.transform.localPosition.x, (float)(-HeroGroupData.nOffsetY - 88), 0);

            m_Exp.text = m_AdvantureData.pExp;
            _ITEMDATA_ temItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_AdvantureData.uItemID);
            if (temItemData != null)
            {
                m_ItemTipBtn.SetActive(true);
                m_Reward.LoadAndSetIconEx(temItemData.pIcon, "item_icon", "ResDATA/ICON/", true);
            }
            SetTitleNameAndMap(m_AdvantureData);
            // CheckIsFinish may set m_bFinish right away and show the claim button; otherwise the
            // in-progress badge is shown.
            CheckIsFinish();
            if (!m_bFinish)
                SetWaitFinishShow();
        }
    }

    void NoShowReward()
    {
        m_Exp.text = string.Empty;
        m_Reward.spriteName = string.Empty;
        m_ItemTipBtn.SetActive(false);
    }

    void SetTitleNameAndMap(_ADVANTRUE_ AdvantureData)
    {
        // The title carries the cost time in hours, and nMapType is cast to MapName to pick the
        // map sprite.
        m_Title.text = AdvantureData.pName + "(" + AdvantureData.nCostTime + "H)";
        m_Map.spriteName = ((MapName)AdvantureData.nMapType).ToString();
        // nCostTime must be between 0 and 23, or the DateTime constructor throws.
        DateTime tempTime = new DateTime(1, 1, 1, AdvantureData.nCostTime, 0, 0);
        m_Time.text = GetTimeShow(tempTime);
    }

    public void SetMap(SelectMapObj Obj)
    {
        // Uses the group's first entry for display until a hero fixes the level.
        _ADVANTRUE_ AdvantureData = _ADVANTRUE_.AdvantureGroupList[Obj.nGroupID][0];
        m_nGroupID = Obj.nGroupID;
        DateTime tempTime = new DateTime(1, 1, 1, AdvantureData.nCostTime, 0, 0);
        m_Time.text = GetTimeShow(tempTime);
        SetTitleNameAndMap(AdvantureData);
        // The level config and the go button need a hero that has already been chosen.
        if (m_HeroDBData != null)
        {
            BothSetData();
            SetGoBtn();
        }
    }

    public void SetHero(List<DB_HERO_DATA> HeroDBDatas)
    {
        // An empty list leaves the slot unchanged; when several heroes are given, only the first
        // is used.
        if (HeroDBDatas.Count > 0)
        {
            m_HeroDBData = HeroDBDatas[0];
            _HERODATA_ HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_HeroDBData.uXID);

            _HEROGROUPDATA_ HeroGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(HeroData.uPicid);
            m_HeroPic.LoadAndSetIconEx(HeroGroupData.uSDPicID + "w-00", HeroGroupData.pPicPath, "ResDATA/MERC_PIC/" + HeroGroupData.pPicPath + "/", false, true);
            m_HeroPicAnim.namePrefix = HeroGroupData.uSDPicID + "w-";
            m_HeroPic.transform.parent.transform.localPosition = new Vector3(-270, m_HeroPic.transform.parent.transform.localPosition.y, -3);
            m_HeroPic.transform.localPosition = new Vector3(m_HeroPic.transform.localPosition.x, (float)(-HeroGroupData.nOffsetY - 88), 0);
            // The config and the go button also need a chosen group.
            if (m_nGroupID != 0)
            {
                BothSetData();
                SetGoBtn();
            }

            if (MainScreen.self.m_AdvantureWnd.m_SelectMapObjWnd != null)
                GameObject.Destroy(MainScreen.self.m_AdvantureWnd.m_SelectHeroWnd.gameObject);
            // Plays a voice clip keyed by the hero's picture ID.
            GData.soundManager.PlayVoice("search01", HeroData.uPicid.ToString(), true);
        }
    }

    void BothSetData()
    {
        // Picks the config for the current group at the hero's level; when none matches,
        // m_AdvantureData becomes null and the reward display is left as it was.
        m_AdvantureData = _ADVANTRUE_.GetAdvantureData(m_nGroupID, m_HeroDBData.nLevel);
        if (m_AdvantureData != null)
        {
            m_Exp.text = m_AdvantureData.pExp;
            _ITEMDATA_ temItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_AdvantureData.uItemID);
            if (temItemData != null)
            {
                m_ItemTipBtn.SetActive(true);
                m_Reward.LoadAndSetIconEx(temItemData.pIcon, "item_icon", "ResDATA/ICON/", true);
            }
        }
    }

    void SetGoBtn()
    {
        // Ready state: shows the live button with go sprites, and the pressed state uses the hover
        // sprite.
        m_CanNotClickShow.SetActive(false);
        m_GoOrGetBtn.gameObject.SetActive(true);
        m_GoOrGetBtn.target.spriteName = BtnType.gobtn.ToString();
        m_GoOrGetBtn.normalSprite = BtnType.gobtn.ToString();
        m_GoOrGetBtn.hoverSprite = BtnType.gobtn.ToString();
        m_GoOrGetBtn.pressedSprite = BtnType.gobtn_hover.ToString();
        m_GoOrGetBtnName.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4306).pString;
        m_EndMark.SetActive(false);
    }

    void SetGetBtn()
    {
        // Finished state: shows the claim sprites, the claim label and the end mark, and hides the
        // in-progress badge.
        m_WaitFinishShow.SetActive(false);
        m_GoOrGetBtn.gameObject.SetActive(true);
        m_CanNotClickShow.SetActive(false);
        m_GoOrGetBtn.target.spriteName = BtnType.getbtn.ToString();
        m_GoOrGetBtn.normalSprite = BtnType.getbtn.ToString();
        m_GoOrGetBtn.hoverSprite = BtnType.getbtn.ToString();
        m_GoOrGetBtn.pressedSprite = BtnType.getbtn_hover.ToString();
        m_GoOrGetBtnName.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4305).pString;
        m_EndMark.SetActive(true);

        // Loads the end-mark sprite from a country-specific atlas; countries not listed keep the
        // sprite already assigned.
        switch (GData.GetCountry())
		{
			case GameMainObject.Country.FY:
			case GameMainObject.Country.TW:
			case GameMainObject.Country.TWT:
			case GameMainObject.Country.CH:
			case GameMainObject.Country.CHT:
			case GameMainObject.Country.CHL:
				m_EndMarkPic.SetIconEx("end_mark", "ui05", "ResDATA/ATLAS/", true);
				break;

			case GameMainObject.Country.JP:
			case GameMainObject.Country.JPT:
				m_EndMarkPic.SetIconEx("end_mark_JP", "uiWordForJP", "ResDATA/ATLAS/", true);
				break;
		}

    }

    void SetCanNotGoBtn()
    {
        // Replaces the button with the non-clickable display while keeping the go label.
        m_GoOrGetBtn.gameObject.SetActive(false);
        m_CanNotClickShow.SetActive(true);
        m_GoOrGetBtnName.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4306).pString;
        m_EndMark.SetActive(false);
    }

    void SetWaitFinishShow()
    {
        // Running state: no button and no label, only the in-progress badge.
        m_GoOrGetBtn.gameObject.SetActive(false);
        m_CanNotClickShow.SetActive(false);
        m_GoOrGetBtnName.text = string.Empty;
        m_WaitFinishShow.SetActive(true);

        // Same country split as SetGetBtn, here for the in-progress badge sprite.
        switch (GData.GetCountry())
		{
			case GameMainObject.Country.FY:
			case GameMainObject.Country.TW:
			case GameMainObject.Country.TWT:
			case GameMainObject.Country.CH:
			case GameMainObject.Country.CHT:
			case GameMainObject.Country.CHL:
				m_AdvanturePic.SetIconEx("advantureing", "ui05", "ResDATA/ATLAS/", true);
				break;

			case GameMainObject.Country.JP:
			case GameMainObject.Country.JPT:
				m_AdvanturePic.SetIconEx("advantureing_JP", "uiWordForJP", "ResDATA/ATLAS/", true);
				break;
		}

    }

    /// <summary>
    /// Member names are used as sprite names through ToString.
    /// </summary>
    public enum BtnType
    {
        getbtn,
        getbtn_hover,
        gobtn,
        gobtn_hover,
        gobtn_dark,
    }

    /// <summary>
    /// Values are matched to nMapType by position, so 1 shows advanture_desert and 0 shows the
    /// empty map.
    /// </summary>
    public enum MapName
    {
        advanture_null,
        advanture_desert,
        advanture_fire,
        advanture_grass,
        advanture_ice,
        advanture_magic,
        advanture_sea,
        advanture_shine,
    }

    /// <summary>
    /// Signature for m_ShowItemTip, which takes the item data to show.
    /// </summary>
    public delegate void ShowItem(_ITEMDATA_ ItemData);

}
