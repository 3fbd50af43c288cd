/*
 * Builds a hero portrait card for a charm shop entry. Create loads the card prefab, names it by
 * shop product ID and parents it. SetData then resolves the shop item to its special item, takes
 * the hero from that item's first nItem slot, and starts loading the face icon asynchronously; a
 * callback places the sprite and adds the face effect once the icon arrives.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using UnityEngine;

public class CharmChara : MonoBehaviour 
{
	public CharmCharaObj m_Base;
    public DB_SHOP_ITEM_DATA m_ShopData = null;
    public _SPECIALITEMDATA_ m_SpecialItemData = null;
    public _HERODATA_ m_HeroData = null;
    public static CharmChara Create(Transform Parent, Vector3 Pos, DB_SHOP_ITEM_DATA ShopData)
    {
        CharmChara tBase = GData.dataLoadManager.LoadObject("CharmCharaObj", "ResGUI/CharmShopWnd/").AddComponent<CharmChara>();
        tBase.name = ShopData.uShopProductID.ToString();
        tBase.transform.parent = Parent;
        tBase.transform.localPosition = Pos;
        NGUITools.SetActive(tBase.gameObject, true);
        return tBase;
    }

    /// <summary>
    /// Must follow Create, since it fetches CharmCharaObj from this same object.
    /// </summary>
    public void SetData(DB_SHOP_ITEM_DATA ShopData)
    {
        m_Base = GetComponent<CharmCharaObj>();
        m_ShopData = ShopData;
        m_SpecialItemData = _GAMEDATA_<uint, _SPECIALITEMDATA_>.GetData(m_ShopData.uShopItemID);
        // Only the first entry of nItem is read as the hero id.
        m_HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData((uint)m_SpecialItemData.nItem[0]);
        ProtoHero tHero = new ProtoHero(m_HeroData.id, 1, CTeamPos.POS_NONE);
        WWWResLoader.LoadResBack tResLoadBack = new WWWResLoader.LoadResBack(SetChangeHeroStandIcon);
        this.m_Base.m_HeroStand.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + m_HeroData.uPicid + "/", tResLoadBack, tHero);
    }

    void SetChangeHeroStandIcon(object obj)
    {
        var tHero = obj as ProtoHero;
        if (tHero != null)
        {
            m_Base.m_HeroStand.pivot = UIWidget.Pivot.TopLeft;
            // Positions from the top-left pivot: a group centre of (30, 40) puts the sprite at
            // (30, -485, 0).
            m_Base.m_HeroStand.transform.localPosition = new Vector3(0,-525,0) + new Vector3(tHero.GroupData.nCenterX, tHero.GroupData.nCenterY, 0.0f);

            HeroDetailWnd.SetFaceEffect(_GAMEDATA_<uint, _HERODATA_>.GetData(tHero.uXID), m_Base.m_HeroStand.transform.parent, new Vector3(0, -125, -110), false);
        }
    }
}
