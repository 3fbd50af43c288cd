/*
 * Shows the seven possible weekly gift rewards listed in special item 80000004. It also marks how
 * many have already been received, using the player's weekly gift count. ObjShow toggles the
 * window; on show it sets the title, loads icons once through Init, then refreshes the marks.
 * Tapping an icon opens or reuses the single item tip window for that reward.
 */
using UnityEngine;
using TELRELIN.GameData;

public class WeeklyGiftWnd : GeneralWnd<WeeklyGiftWnd>
{
    bool m_bInit = false;
    bool m_bShow = false;
    public UISprite[] m_ItemIcons;
    public GameObject[] m_Gets;

    // Use this for initialization
    void Start()
    {
        // Assumes m_ItemIcons has at least seven entries.
        UIEventListener.Get(m_ItemIcons[0].gameObject).onClick += ClickItem1;
        UIEventListener.Get(m_ItemIcons[1].gameObject).onClick += ClickItem2;
        UIEventListener.Get(m_ItemIcons[2].gameObject).onClick += ClickItem3;
        UIEventListener.Get(m_ItemIcons[3].gameObject).onClick += ClickItem4;
        UIEventListener.Get(m_ItemIcons[4].gameObject).onClick += ClickItem5;
        UIEventListener.Get(m_ItemIcons[5].gameObject).onClick += ClickItem6;
        UIEventListener.Get(m_ItemIcons[6].gameObject).onClick += ClickItem7;
    }

    /// <summary>
    /// Icons are loaded only on the first show. Slots with zero probability, item ID 0 or no item
    /// record are skipped and keep their existing sprite.
    /// </summary>
    void Init()
    {
        if (m_bInit == false)
        {
            m_bInit = true;
            _SPECIALITEMDATA_ data = null;
            data = _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData(80000004);
            for (int i = 0; i < m_ItemIcons.Length; i++ )
            {
                // The same index i addresses nItem, nProbs and the icon array, so those lists need
                // at least as many entries as there are icons.
                uint uItemID = (uint)data.nItem[i];
                if (data.nProbs[i] == 0) continue;
                if ( uItemID != 0)
                {
                    _ITEMDATA_ itemdata = null;
                    itemdata = _GAMEDATA_<uint, _ITEMDATA_>.GetData(uItemID);
                    if ( itemdata != null )
                        m_ItemIcons[i].LoadAndSetIconEx(itemdata.pIcon, "item_icon", "ResDATA/ICON/", true);
                }
            }
        }
    }

    public void UpdateData()
    {
        // Marks the first cWeeklyGiftCount slots as received. For example, a count of 3 activates
        // m_Gets[0] to m_Gets[2] and hides the rest.
        for (int i=0;i<m_Gets.Length;i++)
        {
            if (GData.PlayerParams.m_SelfData.cWeeklyGiftCount > i)
                m_Gets[i].SetActive(true);
            else
                m_Gets[i].SetActive(false);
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
            MainScreen.self.ChangeTitleAndBg(7609, "mainscreen_title", "mainscreen_bg", "ui01");
            if (gameObject.activeSelf == false)
                gameObject.SetActive(true);
            Init();
            UpdateData();
        }
        else
        {
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
        }
    }

    void ClickItem1(GameObject obj)
    {
        ClickItem(0);
    }
    void ClickItem2(GameObject obj)
    {
        ClickItem(1);
    }
    void ClickItem3(GameObject obj)
    {
        ClickItem(2);
    }
    void ClickItem4(GameObject obj)
    {
        ClickItem(3);
    }
    void ClickItem5(GameObject obj)
    {
        ClickItem(4);
    }
    void ClickItem6(GameObject obj)
    {
        ClickItem(5);
    }
    void ClickItem7(GameObject obj)
    {
        ClickItem(6);
    }

    /// <summary>
    /// Looks up the item in the same special item list as Init. An existing item tip is reactivated
    /// and reused; otherwise one is created, offset so its y cancels this window's local y. Items
    /// of type 2 use the equipment view. A back-key entry is added on every successful click.
    /// </summary>
    void ClickItem(int i)
    {
        _SPECIALITEMDATA_ data = null;
        data = _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData(80000004);
        if (data == null) return;
        _ITEMDATA_ itemdata = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)data.nItem[i]);
        if (itemdata == null) return;
        if (GeneralWnd<ItemTipWnd>.m_Self == null)
        {
            ItemTipWnd.Create(transform, new Vector3(0, -transform.localPosition.y, -150));
            if (itemdata.cType != 2)
                GeneralWnd<ItemTipWnd>.m_Self.SetItemData(itemdata);
            else
                GeneralWnd<ItemTipWnd>.m_Self.SetEquipData(itemdata);
        }
        else
        {
            NGUITools.SetActive(GeneralWnd<ItemTipWnd>.m_Self.gameObject, true);
            if (itemdata.cType != 2)
                GeneralWnd<ItemTipWnd>.m_Self.SetItemData(itemdata);
            else
                GeneralWnd<ItemTipWnd>.m_Self.SetEquipData(itemdata);
        }
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ITEM_TIP_WND);
    }
}
