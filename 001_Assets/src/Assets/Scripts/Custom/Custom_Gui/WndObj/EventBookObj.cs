/*
 * Shows one event book set: its title, reward item icon and a count of collected members against
 * the total. SetData compares the set's ID list with the heroes or equipment the player has
 * logged. If the player's event book records already hold the set, it instead shows full
 * completion and a received mark. Taps on the background go to the ClickObj callback, and taps on
 * the tip button show the reward item. Select and CancelSelect swap the background sprite, and
 * CreateEmpty builds a grayed entry with no data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN.GameData;

public class EventBookObj : MonoBehaviour
{
    public delegate void ClickObj(EventBookObj EventBookObj);

    public _EVENTBOOKDATA_ m_EventBookData;

    public UILabel m_Title;
    public UILabel m_AccomplishNum;

    public UISprite m_ItemPic;
    public UISprite m_AccomplishMark;

    public UISprite m_Bg;

    public GameObject m_100PrecentShow;
    public GameObject m_GetNoShow;

    public GameObject m_ShowItemTipBtn;

    /// <summary>
    /// Set by SetData when the reward for this set is already recorded.
    /// </summary>
    public bool bGetReward = false;

    /// <summary>
    /// Set when every member is collected but the reward is not yet recorded.
    /// </summary>
    public bool bCanGet = false;


    public AdvantureObj.ShowItem m_ShowItemTip = null;

    public ClickObj m_ClickObj = null;

    /// <summary>
    /// Looks up the reward item record by uItem on each tap.
    /// </summary>
    void ShowItemTip(GameObject Obj)
    {
        if(m_ShowItemTip != null)
        {
            m_ShowItemTip(_GAMEDATA_<uint, _ITEMDATA_>.GetData(m_EventBookData.uItem));
        }
    }

    public static EventBookObj Create(Transform Parent, Vector3 Pos, _EVENTBOOKDATA_ EventBookData, ClickObj ClickObj,AdvantureObj.ShowItem ShowItemTip)
    {
        EventBookObj MyObj = GData.dataLoadManager.LoadObject("EventBookObj", "ResGUI/EventBookWnd/").GetComponent<EventBookObj>();

        MyObj.transform.parent = Parent;
        MyObj.transform.localPosition = Pos;

        NGUITools.SetActive(MyObj.gameObject, true);

        MyObj.m_ClickObj = ClickObj;
        MyObj.m_ShowItemTip = ShowItemTip;
        UIEventListener.Get(MyObj.m_ShowItemTipBtn.gameObject).onClick = MyObj.ShowItemTip;
        UIEventListener.Get(MyObj.m_Bg.gameObject).onClick = MyObj.OnClickObj;

        MyObj.SetData(EventBookData);
        return MyObj;
    }

    private void OnClickObj(GameObject Obj)
    {
        if(m_ClickObj != null)
        {
            m_ClickObj(this);
        }
    }

    /// <summary>
    /// Every child sprite is grayed; no handlers or data are attached.
    /// </summary>
    public static EventBookObj CreateEmpty(Transform Parent, Vector3 Pos)
    {
        EventBookObj MyObj = GData.dataLoadManager.LoadObject("EventBookObjEmpty", "ResGUI/EventBookWnd/").GetComponent<EventBookObj>();

        MyObj.transform.parent = Parent;
        MyObj.transform.localPosition = Pos;
        MyObj.gameObject.name = "Empty";

        NGUITools.SetActive(MyObj.gameObject, true);

        UISprite[] ChildSprites = MyObj.GetComponentsInChildren<UISprite>();
        foreach (UISprite sp in ChildSprites)
        {
            sp.ChangeGray();
        }

        return MyObj;
    }

    /// <summary>
    /// Both completion markers are hidden first, so a reused entry shows no leftover marker.
    /// </summary>
    public void SetData(_EVENTBOOKDATA_ EventBookData)
    {
        m_100PrecentShow.SetActive(false);
        m_AccomplishMark.gameObject.SetActive(false);

        m_EventBookData = EventBookData;

        m_Title.text = m_EventBookData.pTitle;

        _ITEMDATA_ ItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(EventBookData.uItem);
        if (ItemData != null)
        {
            m_ItemPic.LoadAndSetIconEx(ItemData.pIcon, "item_icon", "ResDATA/ICON/");
        }

        int ItemNum = EventBookData.uIDs.Count;
        int Accomplish = 0;

        // A recorded reward counts as full completion, whatever the player has logged.
        if (GData.PlayerParams.m_EventBookDatas.ContainsKey(m_EventBookData.id))
        {
            bGetReward = true;
            Accomplish = ItemNum;
            m_AccomplishMark.gameObject.SetActive(true);
            m_GetNoShow.SetActive(false);
            // The mark's atlas depends on the country; for other countries the sprite is left as
            // it was.
            switch (GData.GetCountry())
            {
                //海外繁体 北美通用 UI资料夹 ID: ui05
                case GameMainObject.Country.FY:
                case GameMainObject.Country.TW:
                case GameMainObject.Country.TWT:
                case GameMainObject.Country.CH:
                case GameMainObject.Country.CHT:
                case GameMainObject.Country.CHL:
                    m_AccomplishMark.SetIconEx("Hasget", "ui05", "ResDATA/ATLAS/");
                    break;
                //日本定制 UI资料夹 ID: uiWordForJP
                case GameMainObject.Country.JP:
                case GameMainObject.Country.JPT:
                    m_AccomplishMark.SetIconEx("Hasget_JP", "uiWordForJP", "ResDATA/ATLAS/");
                    break;
            }
        }
        else
        {
            // Set types other than HERO_GET and EQUIP_GET keep this list empty, so no member
            // counts as collected.
            List<uint> ReceiveIDList = new List<uint>();
            if(EventBookData.cSetType == _EVENTBOOKDATA_.SET_TYPE.HERO_GET)
            {
                ReceiveIDList = GData.PlayerParams.m_LogHeroPicID;
            }
            else if(EventBookData.cSetType == _EVENTBOOKDATA_.SET_TYPE.EQUIP_GET)
            {
                ReceiveIDList = GData.PlayerParams.m_LogEquips.Keys.ToList();
            }

            foreach(uint ID in EventBookData.uIDs)
            {
                if(ReceiveIDList.Contains(ID))
                {
                    Accomplish++;
                }
            }

            // With 5 IDs and 3 logged, this shows 3/5; with all 5 logged it shows 5/5 and turns on
            // the 100% marker. An empty ID list gives 0/0 and also counts as complete.
            if(Accomplish == ItemNum)
            {
                bCanGet = true;
                m_100PrecentShow.SetActive(true);
            }
        }

        m_AccomplishNum.text = Accomplish + "/" + ItemNum;
    }

    public void Select()
    {
        m_Bg.spriteName = AdvantureObj.MapName.advanture_shine.ToString();
    }

    public void CancelSelect()
    {
        m_Bg.spriteName = AdvantureObj.MapName.advanture_null.ToString();
    }

    public enum ACCOMPLISH_TYPE
    {
        NULL = 0,
        HasGet = 1,
    }
}
