/*
 * Shows one guild member as a row with the member's name, the main hero's HP, ATK and DEF values,
 * a commission value, an invite button and a hero ball. Create loads the prefab and builds the
 * hero ball. SetData fills the labels and hooks the invite button, which passes the member to the
 * ChooseMember callback.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using Oblefen.Tasks;

public class PvEGuildObj : MonoBehaviour
{
    public delegate void ChooseMember(MemberObj aMember);


    public UILabel m_HeroAttrib_HP;          //血
    public UILabel m_HeroAttrib_ATK;         //物理攻击
    public UILabel m_HeroAttrib_DEF;         //法术攻击
    public UILabel m_GuildMemberName;        //工会成员名
    public UILabel m_Commission;             //援助分数
    public GameObject m_InviteBtn;           //邀请按钮
    public HeroBall m_HeroBall;      //英雄图标

    public ChooseMember m_ChooseMember;
    public Vector3 m_Center;

    public MemberObj m_GuildMemberObj; 

    void ToChooseMember(GameObject Obj)
    {
        if (m_ChooseMember!=null && m_GuildMemberObj!=null)
        {
            m_ChooseMember(m_GuildMemberObj);
        }
    }   

    public static PvEGuildObj Create(Transform Parent, Vector3 Pos, MemberObj aMemberObj, ChooseMember Func)
    {
        PvEGuildObj theObj = GData.dataLoadManager.LoadObject("PvEGuildObj", "ResGUI/MapWnd/").GetComponent<PvEGuildObj>();
        theObj.transform.parent = Parent;
        theObj.transform.localPosition = Pos;
        theObj.m_ChooseMember = Func;
        // The hero ball is built from the member's main hero at a fixed offset inside the row and
        // is given UIDragPanelContents.
        theObj.m_HeroBall = HeroBall.CreateByFriendObj(theObj.transform, new Vector3(-261.5f, 0.5f, -3), aMemberObj.mainHeroDBData, HeroSelectWnd.FilterResult.NONE);
        theObj.m_HeroBall.gameObject.AddComponent<UIDragPanelContents>();
        NGUITools.SetActive(theObj.gameObject, true);
        theObj.m_Center = Pos;
        theObj.m_GuildMemberObj = aMemberObj;
        return theObj;
    }

    public static PvEGuildObj Clone(PvEGuildObj src, Vector3 Pos, MemberObj aMemberObj, ChooseMember Func)
    {
        // Adds a second component to the source's object that shares its labels, button and hero
        // ball instead of loading a prefab; only the member, callback and position are new.
        PvEGuildObj theObj = src.gameObject.AddComponent<PvEGuildObj>();
        theObj.m_HeroBall = src.m_HeroBall;
        theObj.m_GuildMemberName = src.m_GuildMemberName;
        theObj.m_HeroAttrib_HP = src.m_HeroAttrib_HP;
        theObj.m_HeroAttrib_ATK = src.m_HeroAttrib_ATK;
        theObj.m_HeroAttrib_DEF = src.m_HeroAttrib_DEF;
        theObj.m_Commission = src.m_Commission;
        theObj.m_InviteBtn = src.m_InviteBtn;
        theObj.m_GuildMemberObj = aMemberObj;
        theObj.m_ChooseMember = Func;
        theObj.m_Center = Pos;
        return theObj;
    }

    public void SetData()
    {
        // With no member, nothing is filled and the invite button gets no handler.
        if (m_GuildMemberObj == null) return;
        m_GuildMemberName.text = m_GuildMemberObj.pName;

        _HERODATA_ theData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_GuildMemberObj.mainHeroDBData.uXID);

        ProtoHero pPro = new ProtoHero(m_GuildMemberObj.mainHeroDBData);

        // The stats come from a ProtoHero built from the main hero record, while the commission
        // comes from that hero's table entry.
        m_HeroAttrib_HP.text = pPro.nHPMax.ToString();
        m_HeroAttrib_ATK.text = pPro.nATK.ToString();
        m_HeroAttrib_DEF.text = pPro.nDEF.ToString();
        m_Commission.text = theData.GetCommission(m_GuildMemberObj.mainHeroDBData).ToString();
        // Assigning with = replaces any earlier handler, so repeated SetData calls leave only one.
        UIEventListener.Get(m_InviteBtn).onClick = ToChooseMember;
    }
}
