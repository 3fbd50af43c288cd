/*
 * Lists the hero's equipment: it shows the hero's level, name and rank, then builds one weapon
 * entry and one armor entry in a grid. m_HeroDBData is static, so ObjShow can look up the same
 * hero again by unique ID and rebuild the list with current data. Init also opens the
 * equipment-upgrade tutorial while its flag is not yet set.
 */
using System;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class EquipWnd : GeneralWnd<EquipWnd>
{
	public UILabel m_HeroLv;
	public UILabel m_HeroName;
	public UISprite m_HeroRank;

	public Transform m_EquipWndObjParent;
	public UIGrid m_EquipWndObjGrid;

	/// <summary>
	/// Static, so the last hero shown is shared by every instance and survives hiding.
	/// </summary>
	public static DB_HERO_DATA m_HeroDBData;

    private bool m_bShow;

    public void Init(DB_HERO_DATA heroDBData)
    {
        if (heroDBData == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        m_HeroDBData = heroDBData;
        ProtoHero protoData = new ProtoHero(heroDBData);

        m_HeroLv.text = _STRINGDATA_.GetString(177) + protoData.nLevel;
        m_HeroName.text = protoData.XmlData.pName;
        m_HeroRank.spriteName = _HERODATA_.GetPicName(protoData.XmlData.cRank, GData.GetCountry().ToString());

        for (Int32 j = 0; j < m_EquipWndObjGrid.gameObject.transform.childCount; j++)
        {
            // Destroy is deferred, so DetachChildren below unparents the old entries at once and
            // keeps them out of Reposition.
            Destroy(m_EquipWndObjGrid.gameObject.transform.GetChild(j).gameObject);
        }

        m_EquipWndObjGrid.gameObject.transform.DetachChildren();

        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.EQUIP_UPGRADE))
        {
            NewHandWnd.ShowNewHand(13);
        }

        // The two entries are added under m_EquipWndObjParent, and the grid is then re-laid out; 1
        // and 2 are the weapon and armor type codes that EquipUpgradeWnd also uses.
        EquipWndObj.Create(m_EquipWndObjParent, m_HeroDBData, (Byte)EquipType.WEAPON);
        EquipWndObj.Create(m_EquipWndObjParent, m_HeroDBData, (Byte)EquipType.ARMOR);

        m_EquipWndObjGrid.Reposition();
    }

    public void ObjShow(Boolean bShow)
    {
        m_bShow = bShow;

        if (bShow)
        {
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }

            MainScreen.self.ChangeTitleAndBg(1111, "mainscreen_title_blue", "mainscreen_bg", "ui01");

            if (m_HeroDBData != null)
            {
                // Fetches fresh data by unique ID; a hero that no longer exists comes back as
                // null, and Init then hides the window.
                DB_HERO_DATA herodbData = GData.PlayerParams.GetHeroDataBylUniqID(m_HeroDBData.lUniqID);
                Init(herodbData);

            }
        }
        else
        {
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    public enum EquipType : byte
    {
        WEAPON = 1,
        ARMOR = 2
    }
}
