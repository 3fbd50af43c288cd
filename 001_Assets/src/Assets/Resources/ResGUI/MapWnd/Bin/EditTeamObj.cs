/*
 * Displays one party slot, showing a hero's face ball, attribute case, rank, name, level, HP, SP
 * and cost, or an empty slot. Init blanks every widget and chooses the HP/SP label sprites and
 * name scale by country; Reset does the same and drops the hero data. UpdateData either looks a
 * hero up by unique ID in the player's hero table or takes hero data directly. GetHeroUID and
 * GetHeroXID report 0 when the slot holds no data.
 */
using UnityEngine;
using Oblefen.Tasks;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
public class EditTeamObj : MonoBehaviour
{
    public UISprite m_HeroFace;
    public UISprite m_HeroCase;
    public UISprite m_HeroRank;
    public UISprite m_Bg;
    public UILabel m_HeroName;
    public UILabel m_HeroLevel;
    public UILabel m_HeroHP;
    public UILabel m_HeroSP;

    public UILabel m_CostValue;

    public UISprite m_HPSprite;
    public UISprite m_SPSprite;

    public UISprite m_HPBarSprite;
    public UISprite m_SPBarSprite;

    /// <summary>
    /// Starts as a blank record rather than null, so GetHeroUID and GetHeroXID read its fields
    /// until Reset or UpdateData replaces it.
    /// </summary>
    public DB_HERO_DATA m_HeroDBData = new DB_HERO_DATA();

    void Init()
    {
        m_HeroCase.spriteName = string.Empty;
        m_HeroRank.spriteName = string.Empty;
        m_Bg.spriteName = "BattleUnitBg";
        m_HeroFace.atlas = null;
        m_HeroName.text = string.Empty;
        m_HeroName.lineWidth = 200;
        m_HeroLevel.text = string.Empty;
        m_HeroHP.text = string.Empty;
        m_HeroSP.text = string.Empty;
        // 154 and 155 are the full bar widths; the PvE branch of UpdateData scales from these same
        // numbers.
        m_HPBarSprite.gameObject.transform.localScale = new Vector3(154, 14, 1);
        m_SPBarSprite.gameObject.transform.localScale = new Vector3(155, 14, 1);
        m_CostValue.text = _STRINGDATA_.GetString(178) + ":0";
		// Chinese-region countries take the HP/SP word sprites from a separate atlas; all others
		// use the ui04 ones.
		if(GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
        {
			m_HPSprite.SetIconEx("BattleHP_cn", "uiWordForCH", "ResDATA/ATLAS/", true);
			m_SPSprite.SetIconEx("BattleSP_cn", "uiWordForCH", "ResDATA/ATLAS/", true);
            
			m_HeroName.gameObject.transform.localScale = new Vector3(24, 24, 1);
        }
		else if(GData.GetCountry() == GameMainObject.Country.JP ||GData.GetCountry() == GameMainObject.Country.JPT ||GData.GetCountry() == GameMainObject.Country.CHL)
		{
			m_HPSprite.SetIconEx("BattleHP", "ui04", "ResDATA/ATLAS/", true);
			m_SPSprite.SetIconEx("BattleSP", "ui04", "ResDATA/ATLAS/", true);
			
			m_HeroName.gameObject.transform.localScale = (m_HeroName.text.Length>8)?new Vector3(20,22, 0):new Vector3(24,24, 1);
		}
        else
        {
            m_HPSprite.SetIconEx("BattleHP", "ui04", "ResDATA/ATLAS/", true);
            m_SPSprite.SetIconEx("BattleSP", "ui04", "ResDATA/ATLAS/", true);
            m_HeroName.gameObject.transform.localScale = new Vector3(24, 24, 1);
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

    /// <summary>
    /// When the UID is not in the player's hero table, the current data is redrawn instead; after
    /// Reset that data is null, so the slot shows as empty.
    /// </summary>
    public void UpdateData(long heroUID)
    {
        if (GData.PlayerParams.m_HeroDatas.ContainsKey(heroUID))
        {
            UpdateData(GData.PlayerParams.m_HeroDatas[heroUID]);
        }
        else
        {
            UpdateData(m_HeroDBData);
        }
    }

    public void UpdateData(DB_HERO_DATA heroDBData, bool showPvE = false)
    {
        m_HeroDBData = heroDBData;
        // A level of 0 is treated the same as having no hero.
        if (m_HeroDBData == null || m_HeroDBData.nLevel == 0)
        {
            Init();
        }
        else
        {
            ProtoHero hero = new ProtoHero(heroDBData);
            
            m_HeroName.text = hero.XmlData.pName;
            
            m_HeroLevel.text = _STRINGDATA_.GetString(177) + hero.nLevel.ToString();
            // Outside PvE mode, HP is always shown as full and SP as 0/0.
            m_HeroHP.text = hero.nHPMax + "/" + hero.nHPMax;
            m_HeroSP.text = 0 + "/" + 0;
            m_CostValue.text = _STRINGDATA_.GetString(178) + ":" + hero.XmlData.uCost;

            m_HeroFace.transform.localScale = new Vector3(0, 0, 1);
            m_HeroFace.LoadAndSetIconEx(hero.XmlData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", true, false);
            m_HeroCase.spriteName = TransData.AttribBallName(hero.XmlData.cAttrib);
            m_HeroRank.spriteName = _HERODATA_.GetPicName(hero.XmlData.cRank, GData.GetCountry().ToString());
            m_Bg.spriteName = "BattleUnitBg";
            if (showPvE)
            {
                // -1 stands for full HP and is drawn as the whole 154-wide bar.
                if(heroDBData.iPvE_HP == -1)
                {
                    m_HPBarSprite.gameObject.transform.localScale = new Vector3(154, 14, 1);
                    m_HeroHP.text = hero.nHPMax + "/" + hero.nHPMax;
                }
                else
                {
                    // Width follows the HP fraction; for example, 50 of 200 HP gives a bar about a
                    // quarter of 154 wide.
                    m_HPBarSprite.gameObject.transform.localScale = new Vector3(154 * heroDBData.iPvE_HP/ hero.nHPMax, 14, 1);
                    m_HeroHP.text = heroDBData.iPvE_HP + "/" + hero.nHPMax;
                }
                
                // SP has a fixed maximum of 10, so 5 SP fills half of the 155 width.
                m_SPBarSprite.gameObject.transform.localScale = new Vector3(155 * heroDBData.iPvE_SP / 10, 14, 1);
                m_HeroSP.text = heroDBData.iPvE_SP + "/" + 10;
            }
        }
    }
}
