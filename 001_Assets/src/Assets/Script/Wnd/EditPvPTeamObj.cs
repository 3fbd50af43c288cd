/*
 * Shows one hero slot of a PvP team editor. UpdateData fills the labels and sprites from a hero
 * record, and Init clears them to an empty slot. Reset clears the slot and drops the record, after
 * which GetHeroUID and GetHeroXID both return 0.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class EditPvPTeamObj : MonoBehaviour {
	public UISprite			m_HeroFace;
	public UISprite			m_HeroCase;
    public UISprite			m_HeroRank;
    public UISprite         m_Bg;
	public UILabel			m_HeroName;
	public UILabel			m_HeroLevel;
	
	public UILabel			m_HeroHP;
	public UILabel			m_HeroSP;
	public UILabel			m_CostValue;
	public UISprite			m_HPSprite;
	public UISprite			m_SPSprite;
	
	
    public DB_HERO_DATA     m_HeroDBData = new DB_HERO_DATA();
    
    /// <summary>
    /// Clears the slot's texts and sprites and picks the HP and SP label art: the three Chinese
    /// country codes use the uiWordForCH atlas, and every other country uses ui04.
    /// </summary>
    private void Init()
    {
        m_HeroCase.spriteName = string.Empty;
        m_HeroRank.spriteName = string.Empty;
        m_Bg.spriteName = "BattleUnitBg";
        m_HeroFace.atlas = null;
        m_HeroName.text = string.Empty;
        m_HeroLevel.text = string.Empty;
        m_HeroHP.text = string.Empty;
        m_HeroSP.text = string.Empty;
        // An empty slot still shows the cost label, with the value 0.
        m_CostValue.text = _STRINGDATA_.GetString(178) + ":0";

        if (GData.GetCountry() == GameMainObject.Country.CH
            || GData.GetCountry() == GameMainObject.Country.CHT
            || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            m_HPSprite.SetIconEx("BattleHP_cn", "uiWordForCH", "ResDATA/ATLAS/");
            m_SPSprite.SetIconEx("BattleSP_cn", "uiWordForCH", "ResDATA/ATLAS/");
        }
        else
        {
            m_HPSprite.SetIconEx("BattleHP", "ui04", "ResDATA/ATLAS/");
            m_SPSprite.SetIconEx("BattleSP", "ui04", "ResDATA/ATLAS/");
        }
            
        
    }
    public void Reset()
    {
        Init();
        m_HeroDBData = null;
    }

	public long GetHeroUID()
	{
        return m_HeroDBData != null ? m_HeroDBData.lUniqID : 0;
	}
    public uint GetHeroXID()
    {
        return m_HeroDBData != null ? m_HeroDBData.uXID : 0;
    }
    public void UpdateData(DB_HERO_DATA heroDBData)
    {
        this.m_HeroDBData = heroDBData;
        // A null record, or one with level 0, is shown as an empty slot, but that record is still
        // kept in m_HeroDBData.
        if (m_HeroDBData == null || m_HeroDBData.nLevel == 0)
        {
            Init();
            return;
        }
        ProtoHero data = new ProtoHero(heroDBData);
        m_HeroName.text = data.XmlData.pName;
        m_HeroLevel.text = _STRINGDATA_.GetString(177) + data.nLevel.ToString();
        // Both sides of the HP text are nHPMax, for example "850/850", and SP is always shown as
        // 0/0.
        m_HeroHP.text = m_HeroHP.text = data.nHPMax.ToString() + "/" + data.nHPMax.ToString();
        m_HeroSP.text = 0 + "/" + 0;
        m_CostValue.text = _STRINGDATA_.GetString(178) + ":" + data.XmlData.uCost;

        // Zeroing x and y makes the face invisible at this point; nothing in this class sets its
        // scale back.
        m_HeroFace.transform.localScale = new Vector3(0.0f, 0.0f, 1);

        m_HeroFace.LoadAndSetIconEx(data.XmlData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/");
        m_HeroCase.spriteName = data.XmlData.cAttrib.AttribBallName();
        m_HeroRank.spriteName = _HERODATA_.GetPicName(data.XmlData.cRank, GData.GetCountry().ToString());
        m_Bg.spriteName = "BattleUnitBg";
    }
}
