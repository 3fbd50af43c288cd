/*
 * Builds one event row of the quest window on the shared QuestObjBase prefab. Create loads and
 * places the prefab, attaches this component and calls SetData. SetData looks up m_Base, binds the
 * row button, sets the title, end mark and object name from the event state, and fills three
 * reward slots. UpdateData reruns SetData on new event data while keeping the stored click
 * delegate, and a click hands the row to that delegate.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class BKEventObj : MonoBehaviour
{

    public delegate void ClickAchievement(BKEventObj bkEventObj);
    
    public QuestObjBase m_Base;

    public ClickAchievement m_ClickAchievement;

    public TELRELIN.Network.Protocols.GameClient.GameServer.BKEventClient m_BKEventData;

    /// <summary>
    /// Parallel to the three reward slots: holds an item definition only for the item reward, and
    /// null otherwise.
    /// </summary>
    public TELRELIN.GameData._ITEMDATA_[] m_Items = new TELRELIN.GameData._ITEMDATA_[3];

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static BKEventObj Create(Transform Parent, Vector3 Pos, TELRELIN.Network.Protocols.GameClient.GameServer.BKEventClient bkEvtData, ClickAchievement ClickAchievement)
    {
        GameObject Res = GData.dataLoadManager.LoadObject("QuestObjBase", "ResGUI/QuestWnd/");
        BKEventObj obj = Res.AddComponent<BKEventObj>();
        obj.transform.parent = Parent;
        obj.transform.localPosition = Pos;
        NGUITools.SetActive(obj.gameObject, true);

        obj.SetData(bkEvtData, ClickAchievement);
        return obj;
    }

    public void UpdateData(TELRELIN.Network.Protocols.GameClient.GameServer.BKEventClient bkEvtData) {

        SetData(bkEvtData, m_ClickAchievement);
    }

    public void SetData(TELRELIN.Network.Protocols.GameClient.GameServer.BKEventClient bkEvtData, ClickAchievement ClickAchievement)
    {
        // m_Base is fetched here rather than in Create, so UpdateData works the same way.
        // Assigning onClick with = replaces the handler, so repeated calls do not stack it.
        m_Base = this.GetComponent<QuestObjBase>();

        m_ClickAchievement = ClickAchievement;
        UIEventListener.Get(m_Base.m_ClickQuestBtn).onClick = OnClickAchievement;

        m_BKEventData = bkEvtData;

        m_Base.m_Title.text = m_BKEventData.pName;

        if (m_BKEventData.cState == 1)//活动开启、进行中
        {
            // The name prefixes sort by state in string order 00, 01, 99. Running events carry the
            // expiry time, so among them names compare as text: for example, 00_9 comes after
            // 00_10.
            this.name = "00_" + m_BKEventData.lExpiretime;
            m_Base.m_EndMark.SetActive(false);
        }
        else if (m_BKEventData.cState == 2) //活动中关闭（关闭中）
        {
            this.name = "01_" + m_BKEventData.uID;
            m_Base.m_EndMark.SetActive(true);
        }
        else {//活动结束（关闭）
            this.name = "99_" + m_BKEventData.uID;
            m_Base.m_EndMark.SetActive(true);
        }

        int Index = 0;
        // Index walks the reward kinds 0 points, 1 hero, 2 item, 3 money, 4 link, while j walks
        // the slots. Each slot takes the next kind that has a value, falling through the if blocks
        // past empty kinds. For example, points 0, hero found, item missing, money 100 and link 5
        // give slot 0 hero, slot 1 money and slot 2 link. At most three of the five kinds show.
        for (int j = 0; j < 3; j++)
        {
            //根据配置的显示顺序 从配置中读取填充显示数据
            if (Index == 0)
            {
                if (m_BKEventData.nFreePoints > 0) {
                    m_Base.m_RewardItems[j].SetActive(true);
                    m_Base.m_RewardItemPics[j].LoadAndSetIconEx("PointIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
                    m_Base.m_RewardItemNums[j].text = "X" + m_BKEventData.nFreePoints;
                    m_Items[j] = null;
                    Index++;
                    continue;
                }
                else
                {
                    Index++;
                }
            }

            if (Index == 1) {
                _HERODATA_ dataHeroDef = _GAMEDATA_<uint, _HERODATA_>.GetData(m_BKEventData.uHeroXID);

                if (dataHeroDef != null)
                {
                    Debug.Log("nTypeIndex == " + Index);
                    m_Base.m_RewardItems[j].SetActive(true);
                    // This overload also passes ResizeHeroBall and the slot index j, and
                    // ResizeHeroBall expects that argument to be the boxed slot index.
                    m_Base.m_RewardItemPics[j].LoadAndSetIconEx(dataHeroDef.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", ResizeHeroBall, j, true, false);
                    m_Base.m_RewardItemNums[j].text = "X1";
                    m_Items[j] = null;
                    Index++;
                    continue;
                }
                else {
                    Index++;
                }
            }
            
            
            if (Index == 2)
            {
                _ITEMDATA_ ItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_BKEventData.uVitemID);
                if (ItemData != null)
                {
                    m_Base.m_RewardItems[j].SetActive(true);
                    m_Base.m_RewardItemPics[j].LoadAndSetIconEx(ItemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
                    m_Base.m_RewardItemPics[j].transform.localPosition = new Vector3(m_Base.m_RewardItemPics[j].transform.localPosition.x, m_Base.m_RewardItemPics[j].transform.localPosition.y, -3);
                    m_Base.m_RewardItemNums[j].text = "X1";
                    m_Items[j] = ItemData;
                    Index++;
                    continue;
                }
                else
                {
                    Index++;
                }
            }

            if (Index == 3)
            {
                if (m_BKEventData.nMoney > 0)
                {
                    m_Base.m_RewardItems[j].SetActive(true);
                    m_Base.m_RewardItemPics[j].LoadAndSetIconEx("MoneyIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
                    m_Base.m_RewardItemNums[j].text = "X" + m_BKEventData.nMoney;
                    m_Items[j] = null;
                    Index++;
                    continue;
                }
                else
                {
                    Index++;
                }
            }

            if (Index == 4)
            {
                if (m_BKEventData.nLink > 0)
                {
                    m_Base.m_RewardItems[j].SetActive(true);
                    m_Base.m_RewardItemPics[j].LoadAndSetIconEx("LinkIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
                    m_Base.m_RewardItemNums[j].text = "X" + m_BKEventData.nLink;
                    m_Items[j] = null;
                    Index++;
                    continue;
                }
                else
                {
                    Index++;
                }
            }

            // Reached only once Index has passed every kind, so this slot and any later ones are
            // hidden.
            m_Base.m_RewardItems[j].SetActive(false);
            m_Items[j] = null;
        }
    }

    void ResizeHeroBall(object obj)
    {

        // obj is the slot index given in SetData. The length check keeps it inside the picture
        // array before the hero icon is rescaled to 80 by 80.
        int Index = (int)obj;
        if (Index < m_Base.m_RewardItemPics.Length)
        {
            m_Base.m_RewardItemPics[Index].transform.localScale = new Vector3(80, 80, 1);
        }
    }

    void OnClickAchievement(GameObject Obj)
    {
        if (m_ClickAchievement != null)
        {
            m_ClickAchievement(this);
        }
    }
}
