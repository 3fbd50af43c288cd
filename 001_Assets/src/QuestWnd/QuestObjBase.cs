/*
 * Widget references for one row of the quest window, with three reward slots per array.
 */
using UnityEngine;

public class QuestObjBase : MonoBehaviour 
{
    public UILabel m_Title;

    public GameObject m_EndMark;

    public GameObject m_ClickQuestBtn;
    public GameObject[] m_RewardItems = new GameObject[3];
    public UISprite[] m_RewardItemPics = new UISprite[3];
    public UILabel[] m_RewardItemNums = new UILabel[3];
}
