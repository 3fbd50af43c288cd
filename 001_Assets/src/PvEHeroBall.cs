/*
 * Shows one hero as a selectable ball in a PvE list, with portrait, level, rank frame, attribute
 * mask, PvE health bar, defeat mark and rank-based effects. Create loads the prefab and stores the
 * hero record and selection callback, and UpdateData must then be called to fill the widgets,
 * cache the hero table entry and hook the click. SetFaceEffect reads that cached entry, so it
 * depends on UpdateData running first. A click passes the hero record to the callback unless the
 * hero's PvE HP is 0.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class PvEHeroBall : MonoBehaviour
{
    public delegate void SelectHero(DB_HERO_DATA aHero);

    public GameObject m_HeroBallBtn;     //英雄图标按钮
    public UISprite m_Rank;           //稀有度
    public UISprite m_Face;           //头像
    public UISprite m_Mask;           //属性
    public UISprite m_HeroHpBar;      //英雄血条
    public UILabel m_HeroLv;          //英雄等级
    public UILabel m_HeroHp;          //英雄当前血
    public GameObject[] m_EffectObj;  //特效
    public GameObject m_DefeatMarkObj;    //战败标记

    public SelectHero m_SelectHero;
    public Vector3 m_Center;

    private DB_HERO_DATA m_HeroDBData;

    private _HERODATA_ m_heroData;
    /// <summary>
    /// On the first read it loads the hero table entry for m_HeroDBData.uXID and keeps it;
    /// assigning a value replaces the cached entry.
    /// </summary>
    private _HERODATA_ m_HeroData
    {
        get
        {
            if (m_heroData == null)
            {
                m_heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_HeroDBData.uXID);
            }
            return m_heroData;
        }

        set
        {
            m_heroData = value;
        }
    }

    void ToSelectHero(GameObject Obj)
    {
        // A PvE HP of 0 marks a defeated hero, and a defeated hero cannot be selected.
        if (m_HeroDBData.iPvE_HP == 0)
        {
            return;
        }

        if (m_SelectHero != null && m_HeroDBData != null)
        {
            m_SelectHero(m_HeroDBData);
        }
    }

    public static PvEHeroBall Create(Transform parentTrans, Vector3 localPos, DB_HERO_DATA heroDBData, SelectHero func)
    {
        PvEHeroBall pvEHeroBall = GData.dataLoadManager.LoadObject("PvEHeroBall", "ResGUI/MapWnd/").GetComponent<PvEHeroBall>();
        pvEHeroBall.transform.parent = parentTrans;
        pvEHeroBall.transform.localPosition = localPos;
        NGUITools.SetActive(pvEHeroBall.gameObject, true);

        pvEHeroBall.m_HeroBallBtn.AddComponent<UIDragPanelContents>();
        pvEHeroBall.m_Center = localPos;
        pvEHeroBall.m_HeroDBData = heroDBData;
        pvEHeroBall.m_SelectHero = func;
        return pvEHeroBall;
    }

    /// <summary>
    /// Adds a second PvEHeroBall to the source's object instead of loading a prefab, so both
    /// components share the same widgets and the last UpdateData call decides what they show.
    /// Reading src.m_HeroData fills the source's own cache from its record if that cache is empty.
    /// </summary>
    public static PvEHeroBall Clone(PvEHeroBall src, Vector3 localPos, DB_HERO_DATA heroDBData, SelectHero func)
    {
        PvEHeroBall theBall = src.gameObject.AddComponent<PvEHeroBall>();
        theBall.m_HeroBallBtn = src.m_HeroBallBtn;
        theBall.m_Rank = src.m_Rank;
        theBall.m_Face = src.m_Face;
        theBall.m_Mask = src.m_Mask;
        theBall.m_HeroHpBar = src.m_HeroHpBar;
        theBall.m_HeroLv = src.m_HeroLv;
        theBall.m_HeroHp = src.m_HeroHp;
        theBall.m_EffectObj = src.m_EffectObj;
        theBall.m_DefeatMarkObj = src.m_DefeatMarkObj;
        theBall.m_heroData = src.m_heroData;
        theBall.m_HeroData = src.m_HeroData;
        theBall.m_HeroDBData = heroDBData;
        theBall.m_Center = localPos;
        theBall.m_SelectHero = func;
        return theBall;
    }

    public void UpdateData()
    {
        ProtoHero pPro = new ProtoHero(m_HeroDBData);

        if (pPro == null)
            return;

        // Caches the entry here so that SetFaceEffect, which reads the field directly and not the
        // property, sees this hero.
        m_HeroData = pPro.XmlData;

        m_Face.SetIconEx(pPro.XmlData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", false);
        m_HeroLv.text = string.Format(_STRINGDATA_.GetString(179), pPro.nLevel);
        m_Rank.spriteName = _HERODATA_.GetPicName(pPro.XmlData.cRank, GData.GetCountry().ToString());
        m_Mask.spriteName = TransData.AttribBallName(pPro.XmlData.cAttrib);

        // *                  英雄死亡
        if (m_HeroDBData.iPvE_HP == 0)
        {
            // iPvE_HP is read as a state: 0 means defeated, -1 is shown as full health, and any
            // other value is the current HP.
            m_HeroHpBar.gameObject.SetActive(false);
            m_DefeatMarkObj.SetActive(true);
            m_HeroHp.text = "0/" + pPro.nHPMax;         
        }
        else if (m_HeroDBData.iPvE_HP == -1)
        {
            m_HeroHpBar.gameObject.SetActive(true);
            // 154 is the bar's full x scale; only x changes, and y and z are kept.
            Vector3 vec = new Vector3(154f, this.m_HeroHpBar.gameObject.transform.localScale.y, this.m_HeroHpBar.gameObject.transform.localScale.z);
            m_HeroHpBar.gameObject.transform.localScale = vec;
            m_DefeatMarkObj.SetActive(false);
            m_HeroHp.text = pPro.nHPMax + "/" + pPro.nHPMax;
        }
        else
        {
            m_HeroHpBar.gameObject.SetActive(true);
            // The width scales with HP over max: with 50 of 200 HP, 154 * 50 / 200 gives a bar
            // about a quarter full, roughly 38.
            Vector3 vec = new Vector3(154 * m_HeroDBData.iPvE_HP /pPro.nHPMax, m_HeroHpBar.gameObject.transform.localScale.y, this.m_HeroHpBar.gameObject.transform.localScale.z);
            m_HeroHpBar.gameObject.transform.localScale = vec;
            m_DefeatMarkObj.SetActive(false);
            m_HeroHp.text = m_HeroDBData.iPvE_HP + "/" + pPro.nHPMax;
        }

        SetFaceEffect();

        // Assigning with = replaces any earlier handler, so repeated UpdateData calls keep a
        // single click handler.
        UIEventListener.Get(m_HeroBallBtn).onClick = ToSelectHero;
    }

    /// <summary>
    /// Hides every effect, then turns some on by rank; ranks 1 and 2 and any unlisted rank show
    /// none. For ranks 3 to 5 the CH, CHT and CHL countries use other slots. The highest index used
    /// is 14, so m_EffectObj needs at least 15 entries for every rank to work.
    /// </summary>
    void SetFaceEffect()
    {
        //隐藏所有的特效
        foreach (GameObject aEffect in m_EffectObj)
        {
            aEffect.SetActive(false);
        }

        _HERODATA_ heroData = m_heroData;

        switch (heroData.cRank)
        {
            case 1: break;
            case 2: break;
            case 3:
                if (GData.GetCountry() == GameMainObject.Country.CH ||
                    GData.GetCountry() == GameMainObject.Country.CHT ||
                    GData.GetCountry() == GameMainObject.Country.CHL)
                {
                    m_EffectObj[7].SetActive(true);
                }
                else
                {
                    m_EffectObj[0].SetActive(true);
                    m_EffectObj[3].SetActive(true);
                }
                break;
            case 4:
                if (GData.GetCountry() == GameMainObject.Country.CH ||
                    GData.GetCountry() == GameMainObject.Country.CHT ||
                    GData.GetCountry() == GameMainObject.Country.CHL)
                {
                    m_EffectObj[8].SetActive(true);
                }
                else
                {
                    m_EffectObj[1].SetActive(true);
                    m_EffectObj[4].SetActive(true);
                }
                break;
            case 5:
                if (GData.GetCountry() == GameMainObject.Country.CH ||
                    GData.GetCountry() == GameMainObject.Country.CHT ||
                    GData.GetCountry() == GameMainObject.Country.CHL)
                {
                    m_EffectObj[6].SetActive(true);
                    m_EffectObj[9].SetActive(true);
                }
                else
                {
                    m_EffectObj[2].SetActive(true);
                    m_EffectObj[5].SetActive(true);
                }
                break;
            case 6:
                m_EffectObj[1].SetActive(true);
                m_EffectObj[10].SetActive(true);
                break;
            case 7:
                m_EffectObj[2].SetActive(true);
                m_EffectObj[11].SetActive(true);
                break;
            case 8:
                m_EffectObj[4].SetActive(true);
                m_EffectObj[12].SetActive(true);
                break;
            case 9:
                m_EffectObj[0].SetActive(true);
                m_EffectObj[3].SetActive(true);
                m_EffectObj[13].SetActive(true);
                break;
            case 10:
                m_EffectObj[2].SetActive(true);
                m_EffectObj[5].SetActive(true);
                m_EffectObj[14].SetActive(true);
                break;
        }
    }
}
