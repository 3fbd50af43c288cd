/*
 * Shows ten daily claim items bound to quest IDs 100001 to 100010 and lets the player claim one
 * with a click. ObjShow sets the title, runs a one-time Init that writes the default take label,
 * then calls UpdateData. UpdateData greys out or enables each TakeBtnObj by quest step and sets
 * its m_bTake and m_bGet flags. ClickItem reads those flags to show an alert, or otherwise greys
 * the item at once and calls GetAP, which sends C2M_FinishQuest only for a quest at step 1.
 * DailyAPObj only hides two sprites on Awake.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class DailyAPObj : MonoBehaviour
{
    public UISprite m_BtnB;
    public UISprite m_BtnLight;
    public UISprite m_Btn;
    public UILabel m_TakeLable;
    public UILabel m_ApLable;
    public bool m_bTake = false;
    /// <summary>
    /// Both highlight sprites start hidden, whatever state the scene saved.
    /// </summary>
    void Awake()
    {
        m_BtnB.gameObject.SetActive(false);
        m_BtnLight.gameObject.SetActive(false);
    }
	void Start () 
    {

	}
	void Update () 
    {

	}
}



public class DailyAPWnd :GeneralWnd <DailyAPWnd> 
{
    bool m_bInit = false;
    bool m_bShow = false;
    /// <summary>
    /// Needs at least ten entries, because Start, Init and UpdateData index 0 through 9 directly.
    /// </summary>
    public TakeBtnObj[] m_Items;
    void Start()
    {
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
    }
    void Init()
    {
        if(!m_bInit)
        {
            m_bInit = true;
            for (uint i = 0; i < 10; i++)
            {
                m_Items[i].m_TakeLable.text = _STRINGDATA_.GetString(7903);
            }
        }
    }
    public void UpdateData()
    {
        _QUESTDATA_ temp;
        DB_QUEST_DATA data;
        for (uint i = 0; i < 10; i++)
        {
            temp = _GAMEDATA_<uint, _QUESTDATA_>.GetData((uint)(100001+i));
            if(temp != null)
            {
                if (GData.PlayerParams.m_QuestData.TryGetValue(temp.id, out data))
                {
                    // Step 0 and step 2 both grey the item. Step 2 also marks it claimed and picks
                    // string 7903 when uFinCnt1 is 0, else 7902.
                    if(data.cStep == 0)
                    {
                        BtnShowBlack((int)i);

                    }
                    else if(data.cStep == 1)
                    {
                        // Step 1 clears m_bTake so a click will reach GetAP. A quest with no
                        // player entry leaves its item untouched.
                        m_Items[i].m_Lable.text = temp.pName.ToString();
                        m_Items[i].m_bTake = false;
                    }
                    else if( data.cStep == 2)
                    {
                        m_Items[i].m_TakeLable.text = data.uFinCnt1 == 0 ? _GAMEDATA_<uint,
                            _STRINGDATA_>.GetData(7903).pString : _GAMEDATA_<uint,
                            _STRINGDATA_>.GetData(7902).pString;
                        m_Items[i].m_bGet = true;
                        BtnShowBlack((int)i);
                    }
                }
            }
        }
    }
    public void ObjShow()
    {
        if(m_bShow)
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
            MainScreen.self.ChangeTitleAndBg(7901u, "mainscreen_title", "mainscreen_bg", "ui01");
            if(!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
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
    void ClickItem(int i)
    {
        // m_bTake without m_bGet shows alert 7907, and both flags together show alert 7902;
        // neither case sends anything.
        if (m_Items[i].m_bTake&&!m_Items[i].m_bGet)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0,-1500), _STRINGDATA_.GetString(7907), null, false);
            return;
        }
        else if (m_Items[i].m_bTake && m_Items[i].m_bGet)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(7902), null, false);
            return;
        }
        else
        {
            // The item is greyed and relabelled before GetAP, so the display changes without
            // waiting for the server.
            m_Items[i].m_TakeLable.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(7902).pString;
            BtnShowBlack(i);
            GetAP(i);
        }
    }
    /// <summary>
    /// Hides the label and the normal button, shows the greyed one, and sets m_bTake, which makes
    /// later clicks show an alert instead of claiming.
    /// </summary>
    void BtnShowBlack(int i)
    {
        m_Items[i].m_Lable.gameObject.SetActive(false);
        m_Items[i].m_Btn.gameObject.SetActive(false);
        m_Items[i].m_BtnB.gameObject.SetActive(true);
        m_Items[i].m_bTake = true;
    }
    void GetAP(int i)
    {
        uint ID = (uint)(100001 + i);
        DB_QUEST_DATA data;
        if (GData.PlayerParams.m_QuestData.TryGetValue(ID, out data))
        {
            // Only a quest at step 1 is sent. The ID uses the same 100001 + i mapping as
            // UpdateData.
            if (data.cStep == 1)
            {
                uint[] ids = new uint[1];
                ids[0] = ID;
                NetworkTask.PostPacket(new C2M_FinishQuest() { uQuestIDs = ids });
            }
        }
    }
}
