/*
 * Shows a VIP reward window built from five quests, 100021 to 100025. Slots 0 to 4 show this
 * month's reward and slots 5 to 9 preview next month's. ObjShow toggles visibility. Showing the
 * window sets the main title, activates it, runs Init once and then UpdateData, so the first show
 * refreshes twice. Clicking a slot goes through ClickItem, which either warns or grays the slot
 * and asks the server to finish the matching quest. The next-gift button swaps between the current
 * and next panels. A progress bar and remaining-amount label come from VIP points capped at 1000.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;

public class VIPChargeWnd : GeneralWnd<VIPChargeWnd>
{
    /// <summary>
    /// Guards Init so its refresh happens only once per window instance.
    /// </summary>
    bool m_bInit = false;
    bool m_bShow = false;
    public TakeBtnObj[] m_Items;
    public UILabel m_Money;
    public GameObject m_AccBar;
    public GameObject m_NextGiftBtn;
    public bool m_bNext = false;
    public GameObject m_Gift;
    public GameObject m_NextGift;
    public GameObject m_VIPMailBtn;

    // Use this for initialization
    void Start()
    {
        // Assumes m_Items holds at least ten entries: five current-month slots followed by five
        // next-month slots.
        UIEventListener.Get(m_Items[0].gameObject).onClick += ClickItem1;
        UIEventListener.Get(m_Items[1].gameObject).onClick += ClickItem2;
        UIEventListener.Get(m_Items[2].gameObject).onClick += ClickItem3;
        UIEventListener.Get(m_Items[3].gameObject).onClick += ClickItem4;
        UIEventListener.Get(m_Items[4].gameObject).onClick += ClickItem5;
        UIEventListener.Get(m_Items[5].gameObject).onClick += ClickItem6;
        UIEventListener.Get(m_Items[6].gameObject).onClick += ClickItem7;
        UIEventListener.Get(m_Items[7].gameObject).onClick += ClickItem8;
        UIEventListener.Get(m_Items[8].gameObject).onClick += ClickItem9;
        UIEventListener.Get(m_Items[9].gameObject).onClick += ClickItem10;
        UIEventListener.Get(m_NextGiftBtn.gameObject).onClick += ClickNextGiftBtn;
        UIEventListener.Get(m_VIPMailBtn.gameObject).onClick += ClickVIPMailBtn;
        m_VIPMailBtn.SetActive(false);
    }

    void Init()
    {
        if (m_bInit == false)
        {
            m_bInit = true;
            UpdateData();
        }
    }

    public void UpdateData()
    {
        // Points are capped at 1000 and the remainder is never negative. For example, 750 points
        // shows 250 remaining and a bar x scale of 450. The bar peaks at 600 when the cap is
        // reached.
        int nVIP = GData.PlayerParams.GetVIPPonint() > 1000 ? 1000 : GData.PlayerParams.GetVIPPonint();
        int nCurNum = 1000 - nVIP > 0 ? 1000 - nVIP : 0;
        m_Money.text = string.Format(_STRINGDATA_.GetString(7924), nCurNum.ToString());
        m_AccBar.transform.localScale = new Vector3(nVIP * 0.6f, m_AccBar.transform.localScale.y, m_AccBar.transform.localScale.z);
        // Builds the date from server ticks. Month 1 to 12 becomes index 0 to 11, and the next
        // index wraps from December (11) back to 0.
        System.DateTime dt = new System.DateTime(GData.PlayerParams.GetServerTimeTicks());
        int nNow = dt.Month - 1 < 0 ? 0 : dt.Month - 1;
        int nNext = nNow + 1 >= 12 ? 0 : nNow + 1;
        for (int i = 0; i < 5; i++)
        {
            List<uint> itemlist = new List<uint>();
            _QUESTDATA_ csDataTemp = _GAMEDATA_<uint, _QUESTDATA_>.GetData((uint)(100021 + i));
            // Each quest's first reward is a special item whose nItem list is read as twelve item
            // IDs, indexed by month.
            _SPECIALITEMDATA_ item = _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData(csDataTemp.uItems[0]);
            for (int j = 0; j < 12; j++)
            {
                itemlist.Add((uint)item.nItem[j]);
            }
            TELRELIN.Network.Protocols.GameClient.GameServer.DB_QUEST_DATA data;
            // A quest missing from the player's data leaves its slot untouched. Step 0 is gray and
            // marked taken, step 1 is white and claimable, and step 2 is gray and marked received.
            if (csDataTemp != null && GData.PlayerParams.m_QuestData.TryGetValue(csDataTemp.id, out data))
            {
                m_Items[i].m_BtnB.gameObject.SetActive(true);
                m_Items[i].m_Btn.LoadAndSetIconEx(_GAMEDATA_<uint, _ITEMDATA_>.GetData(itemlist[nNow]).pIcon, "item_icon", "ResDATA/ICON/", true);
                m_Items[i].m_TakeLable.text = _GAMEDATA_<uint, _ITEMDATA_>.GetData(itemlist[nNow]).pName;
                if (data.cStep == 0)
                {
                    m_Items[i].m_Btn.color = Color.gray;
                    m_Items[i].m_bTake = true;
                }
                else if (data.cStep == 1)
                {
                    m_Items[i].m_Btn.color = Color.white;
                    m_Items[i].m_bTake = false;
                }
                else if (data.cStep == 2)
                {
                    m_Items[i].m_Btn.color = Color.gray;
                    m_Items[i].m_bGet = true;
                }
            }

            // The next-month preview is shown gray for every quest, regardless of quest state.
            m_Items[i + 5].m_BtnB.gameObject.SetActive(true);
            m_Items[i + 5].m_Btn.LoadAndSetIconEx(_GAMEDATA_<uint, _ITEMDATA_>.GetData(itemlist[nNext]).pIcon, "item_icon", "ResDATA/ICON/", true);
            m_Items[i + 5].m_Btn.color = Color.gray;
            m_Items[i + 5].m_TakeLable.text = _GAMEDATA_<uint, _ITEMDATA_>.GetData(itemlist[nNext]).pName;
        }
    }

    public void ObjShow()
    {
        // Parameterless toggle; it just flips the current visibility through ObjShow(bool).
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
            MainScreen.self.ChangeTitleAndBg(7921, "mainscreen_title", "mainscreen_bg", "ui01");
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
    void ClickItem8(GameObject obj)
    {
        ClickItem(7);
    }
    void ClickItem9(GameObject obj)
    {
        ClickItem(8);
    }
    void ClickItem10(GameObject obj)
    {
        ClickItem(9);
    }

    void ClickNextGiftBtn(GameObject obj)
    {
        ClickNextGiftBtn();
    }

    void ClickVIPMailBtn(GameObject obj)
    {
        ClickNextGiftBtn();
    }

    /// <summary>
    /// A slot marked taken but not received shows alert 7907, and one marked both shows 7902. Any
    /// other slot is grayed locally and then claimed.
    /// </summary>
    void ClickItem(int i)
    {
        if (m_Items[i].m_bTake && m_Items[i].m_bGet == false)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(7907), null);
            return;
        }
        else if (m_Items[i].m_bTake && m_Items[i].m_bGet)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(7902), null);
            return;
        }
        BtnShowBlack(i);
        GetGift(i);
    }

    void BtnShowBlack(int i)
    {
        // Marks the slot taken right away, before any server reply, so a second click hits the
        // warning branch.
        m_Items[i].m_Btn.color = UnityEngine.Color.gray;
        m_Items[i].m_bTake = true;
    }

    /// <summary>
    /// Switches between the current-gift and next-gift panels. UpdateData runs only when switching
    /// to the next panel.
    /// </summary>
    void ClickNextGiftBtn()
    {
        if (m_bNext)
        {
            m_bNext = false;
            m_Gift.SetActive(true);
            m_NextGift.SetActive(false);
        }
        else
        {
            m_bNext = true;
            m_Gift.SetActive(false);
            m_NextGift.SetActive(true);
            UpdateData();
        }
    }

    void ClickVIPMailBtn()
    {

    }

    /// <summary>
    /// Quest ID is 100021 plus the slot index. The finish request is posted only when the player's
    /// record for that quest is at step 1; otherwise nothing is sent, even though ClickItem already
    /// grayed the slot.
    /// </summary>
    void GetGift(int i)
    {
        uint id = (uint)(100021 + i);
        TELRELIN.Network.Protocols.GameClient.GameServer.DB_QUEST_DATA data;
        if (GData.PlayerParams.m_QuestData.TryGetValue(id, out data))
        {
            if (data.cStep == 1)
                TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_FinishQuest() { uQuestIDs = new uint[] { (uint)(100021 + i) } });
        }
    }
}
