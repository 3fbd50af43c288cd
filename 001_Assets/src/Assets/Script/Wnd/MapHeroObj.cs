/*
 * Shows a hero's looping sprite animation with a shadow on the map. SetHero finds the hero's XID
 * in the player's own hero table by unique ID, and SetPvPHero takes the XID from the record
 * itself. Both build a level 1 ProtoHero, start the sprite load and add a new shadow child, so
 * each call adds one more shadow. Once the first frame has loaded, a collider is added one frame
 * later.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class MapHeroObj : MonoBehaviour {
    private ProtoHero m_Hero;
    public UISpriteAnimation m_UIAni;

    public DB_HERO_DATA m_dbHeroData;

    // 设置显示的英雄
    public void SetHero(DB_HERO_DATA dbHeroData)
    {
        if (dbHeroData == null)
        {
            return;
        }
        m_dbHeroData = dbHeroData;
        ProtoHero aHero = new ProtoHero(GData.PlayerParams.m_HeroDatas[m_dbHeroData.lUniqID].uXID, 1, CTeamPos.None);
        SetHero(aHero);

        GameObject shadow = new GameObject("ShadowObj");
        shadow.transform.parent = transform;
        shadow.transform.localEulerAngles = Vector3.zero;
        UISprite uiSprite = shadow.AddComponent<UISprite>();
        uiSprite.SetIconEx("UnitShadow", "ui04", "ResDATA/ATLAS/");
        
        // The shadow sits at the hero group's nOffsetY height and is scaled to 1.3 times its
        // starting size.
        shadow.transform.localPosition = new Vector3(0, (float)aHero.GroupData.nOffsetY, 1);

        shadow.transform.localScale *= 1.3f;
    }

    public void SetPvPHero(DB_HERO_DATA dbHeroData)
    {
        if (dbHeroData == null)
        {
            return;
        }
        m_dbHeroData = dbHeroData;
        ProtoHero aHero = new ProtoHero(dbHeroData.uXID, 1, CTeamPos.None);
        SetHero(aHero);

        GameObject shadow = new GameObject("ShadowObj");
        shadow.transform.parent = transform;
        shadow.transform.localEulerAngles = Vector3.zero;
        UISprite uiSprite = shadow.AddComponent<UISprite>();
        uiSprite.SetIconEx("UnitShadow", "ui04", "ResDATA/ATLAS/");

        shadow.transform.localPosition = new Vector3(0, (float)aHero.GroupData.nOffsetY, 1);

        shadow.transform.localScale *= 1.3f;
    }

    private void SetHero(ProtoHero aHero)
    {
       
        m_Hero = aHero;
        if (m_Hero != null)
        {
            m_UIAni.gameObject.SetActive(false);
            // The first frame loads as <uSDPicID>w-00, and the namePrefix <uSDPicID>w- makes the
            // animation play the frames with that prefix at 8 fps.
            m_UIAni.targetSprite.LoadAndSetIconEx(m_Hero.GroupData.uSDPicID + "w-00", m_Hero.GroupData.pPicPath,
                "ResDATA/MERC_PIC/" + m_Hero.GroupData.pPicPath + "/", AfterSetIcon, null, true, true);
            m_UIAni.namePrefix = m_Hero.GroupData.uSDPicID + "w-";
            m_UIAni.framesPerSecond = 8;
            m_UIAni.loop = true;
        }
    }



    private void AfterSetIcon(object obj)
    {
        StartCoroutine(AddWidgetCollider());
    }

    /// <summary>
    /// Waits one frame so the collider is built after the icon callback has returned, then sizes it
    /// to the object's widgets.
    /// </summary>
    private IEnumerator AddWidgetCollider()
    {
        yield return null;
        NGUITools.AddWidgetCollider(gameObject);
    }

    /// <summary>
    /// Only hides and disables the animation; the stored hero, the record and any shadow objects
    /// stay.
    /// </summary>
    public void SetEmpty()
    {
            m_UIAni.gameObject.SetActive(false);
            m_UIAni.enabled = false;
    }
}
