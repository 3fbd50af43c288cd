/*
 * Shows one hero slot in a party lineup: a level label, a portrait loaded asynchronously, a rank
 * icon and a job icon. Create or Empty instantiates the slot prefab, parents and scales it, and
 * then either fills it through SetData or hides its contents through SetEmpty. Start runs later
 * and wires the button's click to ShowTip and its drag straight to the m_ChangePage delegate, so
 * both callbacks must be set before the first frame, as the factory methods do.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class PartyHeroObj : MonoBehaviour {

    public UISprite m_HeroPic;
    public UISprite m_HeroRank;
    public UISprite m_HeroJob;
    public UILabel m_HeroLv;
    public GameObject m_EventBtn;
    public GameObject m_FriendMark;

    /// <summary>
    /// Hero record last passed to SetData. It stays null for empty slots, which makes ShowTip do
    /// nothing for them.
    /// </summary>
    public DB_HERO_DATA m_HeroDBData;
    public delegate void ShowHeroTip(DB_HERO_DATA HeroDBData);
    public ShowHeroTip m_ShowHeroTip;

    public UIEventListener.VectorDelegate m_ChangePage;
    void Start () {
        UIEventListener.Get(m_EventBtn).onClick = ShowTip;
        UIEventListener.Get(m_EventBtn).onDrag = m_ChangePage;
    }

    // Update is called once per frame
    void Update () {
    }

    public void SetData(DB_HERO_DATA HeroDBData)
    {
        m_HeroDBData = HeroDBData;

        // ProtoHero wraps the record to supply the level and the group and XML data used for the
        // pictures below.
        ProtoHero tmpHero = new ProtoHero(m_HeroDBData);

        m_HeroLv.text = string.Format(_STRINGDATA_.GetString(179), tmpHero.nLevel);

        // The portrait loads asynchronously, and tmpHero is handed back to SetHeroIcon, which
        // applies the sprite and its vertical offset once the resource arrives.
        m_HeroPic.LoadAndSetIconEx(tmpHero.GroupData.uSDPicID + "w-00", tmpHero.GroupData.pPicPath, "ResDATA/MERC_PIC/" + tmpHero.GroupData.pPicPath + "/", new WWWResLoader.LoadResBack(SetHeroIcon),tmpHero, false, true);
        m_HeroRank.LoadAndSetIconEx(_HERODATA_.GetPicName(tmpHero.XmlData.cRank, GData.GetCountry().ToString()), "ui_common01", "ResDATA/ATLAS/", true,true);
        // The job icon is chosen by cAttrib 1, 2 or 3; any other value leaves the sprite as it was
        // in the prefab.
        switch (tmpHero.XmlData.cAttrib)
        {
            case 1: m_HeroJob.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/", true); break;
            case 2: m_HeroJob.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/", true); break;
            case 3: m_HeroJob.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/", true); break;
        }
    }

    void SetHeroIcon(object obj)
    {
        ProtoHero _Hero = obj as ProtoHero;
        if (_Hero != null)
        {
            m_HeroPic.SetIconEx(_Hero.GroupData.uSDPicID + "w-00", _Hero.GroupData.pPicPath, "ResDATA/MERC_PIC/" + _Hero.GroupData.pPicPath + "/", true);

            // The group's nOffsetY lowers the portrait from its base height: with nOffsetY 20 the
            // y becomes -68 - 20 = -88.
            m_HeroPic.transform.localPosition = new Vector3(15.0f, -68f + -_Hero.GroupData.nOffsetY, -10);
        }
    }

    public static PartyHeroObj Create(Transform Parent, Vector3 Pos, string pName, DB_HERO_DATA HeroDBData, ShowHeroTip ShowHeroTip, UIEventListener.VectorDelegate ChangePage, bool bFriend = false)
    {
        PartyHeroObj tmpObj = GData.dataLoadManager.LoadObject("PartyHeroObj", "ResGUI/BattleWnd/").GetComponent<PartyHeroObj>();
        tmpObj.transform.parent = Parent;
        tmpObj.transform.localPosition = Pos;
        tmpObj.name = pName;
        // Shrinks width and height to 80% of the prefab scale while keeping z, so 1.0 becomes 0.8.
        tmpObj.gameObject.transform.localScale = new Vector3(tmpObj.gameObject.transform.localScale.x * 0.8f, tmpObj.gameObject.transform.localScale.y * 0.8f, tmpObj.gameObject.transform.localScale.z);
        NGUITools.SetActive(tmpObj.gameObject, true);
        // The callbacks are assigned before SetData and before Start runs, so Start picks up
        // m_ChangePage when it hooks the drag handler.
        tmpObj.m_ShowHeroTip = ShowHeroTip;
        tmpObj.m_ChangePage = ChangePage;
        tmpObj.SetData(HeroDBData);
        tmpObj.m_FriendMark.SetActive(bFriend);
        return tmpObj;
    }

    public static PartyHeroObj Empty(Transform Parent, Vector3 Pos, string pName)
    {
        PartyHeroObj tmpObj = GData.dataLoadManager.LoadObject("PartyHeroObj", "ResGUI/BattleWnd/").GetComponent<PartyHeroObj>();
        tmpObj.transform.parent = Parent;
        tmpObj.transform.localPosition = Pos;
        tmpObj.name = pName;
        tmpObj.gameObject.transform.localScale = new Vector3(tmpObj.gameObject.transform.localScale.x * 0.8f, tmpObj.gameObject.transform.localScale.y * 0.8f, tmpObj.gameObject.transform.localScale.z);
        NGUITools.SetActive(tmpObj.gameObject, true);
        tmpObj.SetEmpty();
        return tmpObj;
    }

    void SetEmpty()
    {
        m_HeroPic.gameObject.SetActive(false);
        m_HeroRank.gameObject.SetActive(false);
        m_HeroJob.gameObject.SetActive(false);
        m_HeroLv.gameObject.SetActive(false);
        // Disabling the collider stops clicks and drags on an empty slot.
        m_EventBtn.GetComponent<BoxCollider>().enabled = false;
        m_FriendMark.SetActive(false);
    }

    void ShowTip(GameObject Obj)
    {
        // Both checks are needed, because a slot made by Empty has no hero data and a slot may be
        // created without a tip callback.
        if (m_ShowHeroTip != null && m_HeroDBData != null)
        {
            m_ShowHeroTip(m_HeroDBData);
        }
    }


    void ChangePage(Vector2 delta)
    {
        // Forwards drags only while this component is enabled and its object is active in the
        // hierarchy.
        if (enabled && NGUITools.GetActive(gameObject)) {

            if (m_ChangePage != null)
            {
                m_ChangePage(gameObject, delta);
            }
        }

    }
}
