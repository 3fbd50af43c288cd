/*
 * Builds one achievement row of the quest window on the shared QuestObjBase prefab. Create loads
 * and places the prefab, attaches this component, routes the row button to OnClickAchievement,
 * then calls SetData and hides the end mark. SetData writes the title and fills the three reward
 * slots, recording item definitions in m_Items. A click hands the row to the caller's delegate.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class AchievementObj : MonoBehaviour
{
    public delegate void ClickAchievement(AchievementObj QuestObj);

    public QuestObjBase m_Base;
    public ClickAchievement m_ClickAchievement;
    public _ACHIEVEMENT_ m_AchievementData;

    /// <summary>
    /// Parallel to the three reward slots: holds the item definition for an item slot, and null for
    /// the money slot or a hidden slot.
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

    public static AchievementObj Create(Transform Parent, Vector3 Pos, _ACHIEVEMENT_ AchievementData, ClickAchievement ClickAchievement)
    {
        GameObject Res = GData.dataLoadManager.LoadObject("QuestObjBase", "ResGUI/QuestWnd/");
        AchievementObj obj = Res.AddComponent<AchievementObj>();
        obj.transform.parent = Parent;
        obj.transform.localPosition = Pos;
        NGUITools.SetActive(obj.gameObject, true);
        // m_Base must be set before SetData, which writes into its widgets.
        obj.m_Base = obj.GetComponent<QuestObjBase>();

        obj.m_ClickAchievement = ClickAchievement;
        UIEventListener.Get(obj.m_Base.m_ClickQuestBtn).onClick = obj.OnClickAchievement;

        obj.SetData(AchievementData);
        obj.m_Base.m_EndMark.SetActive(false);
        return obj;
    }

    void SetData(_ACHIEVEMENT_ AchievementData)
    {
        m_AchievementData = AchievementData;

        int Index = 0;

        // The title is a string table entry followed by the achievement's uCost.
        m_Base.m_Title.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5116).pString + m_AchievementData.uCost.ToString();
        // Money, when nonzero, takes slot 0 and the item loop starts at slot 1. For example,
        // nGetMoney 500 shows money, then uItems[0] and uItems[1]. With no money, slots 0 to 2
        // take uItems[0] to uItems[2].
        if (m_AchievementData.nGetMoney != 0)
        {
            m_Base.m_RewardItems[Index].SetActive(true);
            m_Base.m_RewardItemPics[Index].LoadAndSetIconEx("MoneyIcon", "ui_common01","ResDATA/ATLAS/", true, true);
            m_Base.m_RewardItemNums[Index].text = "X" + m_AchievementData.nGetMoney;
            m_Items[Index] = null;
            Index++;
        }

        int j = 0;
        while (Index < 3)
        {
            TELRELIN.GameData._ITEMDATA_ ItemData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(m_AchievementData.uItems[j]);
            // An item ID with no definition hides its slot instead of moving later items forward.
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

    void OnClickAchievement(GameObject Obj)
    {
        if (m_ClickAchievement != null)
        {
            m_ClickAchievement(this);
        }
    }
}
