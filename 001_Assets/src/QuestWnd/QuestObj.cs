/*
 * Builds one quest row of the quest window on the shared QuestObjBase prefab. Create loads and
 * places the prefab, attaches this component and binds the row button to OnClickQuest. It then
 * calls SetData to fill the title and rewards from the quest definition found by quest ID,
 * followed by ChangeName. ChangeName reads m_QuestDBData, so it must run after SetData. A click
 * hands the row to the caller's delegate.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;


public class QuestObj : MonoBehaviour
{
    public delegate void ClickQuest(QuestObj QuestObj);

    public QuestObjBase m_Base;

    public DB_QUEST_DATA m_QuestDBData;
    public _QUESTDATA_ m_QuestData;

    public ClickQuest m_ClickQuest;

    /// <summary>
    /// Parallel to the three reward slots: holds an item definition for item slots, and null for
    /// the fixed rewards and hidden slots.
    /// </summary>
    public _ITEMDATA_[] m_Items = new _ITEMDATA_[3];
    void OnClickQuest(GameObject Obj)
    {
        if (m_ClickQuest != null)
        {
            m_ClickQuest(this);
        }
    }
    public static QuestObj Create(Transform Parent, Vector3 Pos, DB_QUEST_DATA QuestDBData, ClickQuest ClickQuest)
    {
        GameObject Res = GData.dataLoadManager.LoadObject("QuestObjBase", "ResGUI/QuestWnd/");
        QuestObj obj = Res.AddComponent<QuestObj>();
        obj.transform.parent = Parent;
        obj.transform.localPosition = Pos;
        NGUITools.SetActive(obj.gameObject, true);
        obj.m_Base = obj.GetComponent<QuestObjBase>();
        obj.m_ClickQuest = ClickQuest;
        UIEventListener.Get(obj.m_Base.m_ClickQuestBtn).onClick = obj.OnClickQuest;
        obj.SetData(QuestDBData);

        obj.ChangeName();

        return obj;
    }

    public void ChangeName()
    {
        // Names sort in the order can-complete, accepting, finished, and only a completable quest
        // shows the end mark. A cStep outside 0 to 2 leaves both the name and the mark unchanged.
        switch (m_QuestDBData.cStep)
        {
            case 0://接任务
                m_Base.m_EndMark.SetActive(false);
                this.gameObject.name = "01-ACCEPT" + m_QuestDBData.uQuestID;
                break;
            case 1://可提交
                m_Base.m_EndMark.SetActive(true);
                this.gameObject.name = "00-CanComplete" + m_QuestDBData.uQuestID;
                break;
            case 2://完成显示
                m_Base.m_EndMark.SetActive(false);
                this.gameObject.name = "02-Finish" + m_QuestDBData.uQuestID;
                break;
        }
    }
    public void SetData(DB_QUEST_DATA QuestDBData)
    {
        m_QuestDBData = QuestDBData;
        m_QuestData = _GAMEDATA_<uint, _QUESTDATA_>.GetData(m_QuestDBData.uQuestID);

        // Slots fill in the order exp, points, achievement, money, link, then items, with each
        // nonzero reward taking the next free slot. The first three need no bound check because
        // together they reach at most slot 2. Money and link are skipped once the slots are full.
        // For example, with exp and money nonzero and the rest zero, slot 0 is exp, slot 1 is
        // money and slot 2 is uItems[0].
        int Index = 0;

        m_Base.m_Title.text = m_QuestData.pName;
        if (m_QuestData.uExp != 0)
        {
            m_Base.m_RewardItems[Index].SetActive(true);
            m_Base.m_RewardItemPics[Index].LoadAndSetIconEx("EXPIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
            // Only the experience icon is rescaled here, to 55 by 55, keeping its z.
            m_Base.m_RewardItemPics[Index].transform.localScale = new Vector3(55, 55, m_Base.m_RewardItemPics[Index].transform.localScale.z);
            m_Base.m_RewardItemNums[Index].text = "X" + m_QuestData.uExp;
            m_Items[Index] = null;
            Index++;
        }
        if (m_QuestData.uPoint != 0)
        {
            m_Base.m_RewardItems[Index].SetActive(true);
            m_Base.m_RewardItemPics[Index].LoadAndSetIconEx("PointIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
            m_Base.m_RewardItemNums[Index].text = "X" + m_QuestData.uPoint;
            m_Items[Index] = null;
            Index++;
        }
        if (m_QuestData.uAchievement != 0)
        {
            m_Base.m_RewardItems[Index].SetActive(true);
            m_Base.m_RewardItemPics[Index].LoadAndSetIconEx("AchievementIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
            m_Base.m_RewardItemNums[Index].text = "X" + m_QuestData.uAchievement;
            m_Items[Index] = null;
            Index++;
        }
        if (m_QuestData.uMoney != 0 && Index < 3)
        {
            m_Base.m_RewardItems[Index].SetActive(true);
            m_Base.m_RewardItemPics[Index].LoadAndSetIconEx("MoneyIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
            m_Base.m_RewardItemNums[Index].text = "X" + m_QuestData.uMoney;
            m_Items[Index] = null;
            Index++;
        }
        if (m_QuestData.uLink != 0 && Index < 3)
        {
            m_Base.m_RewardItems[Index].SetActive(true);
            m_Base.m_RewardItemPics[Index].LoadAndSetIconEx("LinkIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
            m_Base.m_RewardItemNums[Index].text = "X" + m_QuestData.uLink;
            m_Items[Index] = null;
            Index++;
        }
        int j = 0;
        // Remaining slots take uItems starting from index 0. A missing definition hides that slot
        // rather than pulling the next item forward.
        while (Index < 3)
        {
            _ITEMDATA_ ItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_QuestData.uItems[j]);
            if (ItemData != null)
            {
                m_Base.m_RewardItems[Index].SetActive(true);
                m_Base.m_RewardItemPics[Index].LoadAndSetIconEx(ItemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
                m_Base.m_RewardItemPics[Index].transform.localPosition = new Vector3(m_Base.m_RewardItemPics[Index].transform.localPosition.x, m_Base.m_RewardItemPics[Index].transform.localPosition.y, -3);
                 m_Base.m_RewardItemNums[Index].text = "X1";
                m_Items[Index] = ItemData;
            }
            else
            {
                m_Base.m_RewardItems[Index].SetActive(false);
                m_Items[Index] = null;
            }
            Index++;
            j++;
        }
    }
}
