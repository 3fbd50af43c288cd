/*
 * Builds one item slot from a prefab. Create attaches it to a parent, links the database row to
 * its static item table entry, routes background clicks to the caller's callback and fills icon,
 * count and rank through SetData. After filling, it removes the "new" label and the star and rank
 * widgets for item types that do not show them. UpdateData refreshes only the count, and Select
 * and CancelSelect swap the background sprite to mark selection.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class ItemObj : MonoBehaviour
{
    public UISprite m_Bg;           // 背景底图
    public UISprite m_Icon;         // ICON
    public UISprite m_Star;         // 星
    public UILabel m_ItemNum;       // 数量
    public UILabel m_NewLabel;      // 新品
    public UILabel m_ItemRank;
    public _ITEMDATA_ m_ItemData;
    public DB_ITEM_DATA m_ItemDBData;

    public delegate void ClickItem(ItemObj ItemObj);
    /// <summary>
    /// Invoked with this slot when its background is clicked; if left null, clicks do nothing.
    /// </summary>
    public ClickItem m_ClickItem;

    public static ItemObj Create(Transform Parent, Vector3 Pos, DB_ITEM_DATA ItemData, ClickItem ClickItem)
    {
        ItemObj t_ItemObj;

        t_ItemObj = GData.dataLoadManager.LoadObject("ItemObj", "ResGUI/ItemWnd/").GetComponent<ItemObj>();

        t_ItemObj.transform.parent           = Parent;
        t_ItemObj.transform.localPosition    = Pos;
        t_ItemObj.m_ItemDBData               = ItemData;
        t_ItemObj.m_ClickItem                = ClickItem;
        // Static item data is looked up by the row's uXID, and the type checks below read cType
        // from it, so the lookup must return data.
        t_ItemObj.m_ItemData                 = _GAMEDATA_<uint, _ITEMDATA_>.GetData(ItemData.uXID);
        t_ItemObj.name                       = ItemData.uXID.ToString();
        UIEventListener.Get(t_ItemObj.m_Bg.gameObject).onClick = t_ItemObj.ClickItemObj;
        NGUITools.SetActive(t_ItemObj.gameObject, true);
        t_ItemObj.SetData();

        // The new label survives only for the five item types listed here; every other type
        // destroys it at once.
        if (t_ItemObj.m_NewLabel != null &&
            t_ItemObj.m_ItemData.cType != (byte)_ITEMDATA_.ITEM_TYPE.M_ITEM &&
            t_ItemObj.m_ItemData.cType != (byte)_ITEMDATA_.ITEM_TYPE.M_GOLDBAR &&
            t_ItemObj.m_ItemData.cType != (byte)_ITEMDATA_.ITEM_TYPE.M_LOOP &&
            t_ItemObj.m_ItemData.cType != (byte)_ITEMDATA_.ITEM_TYPE.M_TREAS &&
            t_ItemObj.m_ItemData.cType != (byte)_ITEMDATA_.ITEM_TYPE.M_TREASKEY)
        {
            GameObject.DestroyImmediate(t_ItemObj.m_NewLabel.gameObject);

        }

        // Star and rank follow the reverse rule: they are kept only for these five types and
        // destroyed for all others. SetData has already written the rank text before this runs.
        if (t_ItemObj.m_Star != null && t_ItemObj.m_ItemRank != null &&
            t_ItemObj.m_ItemData.cType != (byte)_ITEMDATA_.ITEM_TYPE.M_TREAS_MISSION &&
            t_ItemObj.m_ItemData.cType != (byte)_ITEMDATA_.ITEM_TYPE.M_SCROLL &&
            t_ItemObj.m_ItemData.cType != (byte)_ITEMDATA_.ITEM_TYPE.M_EXPITEM &&
            t_ItemObj.m_ItemData.cType != (byte)_ITEMDATA_.ITEM_TYPE.M_PRAYER &&
            t_ItemObj.m_ItemData.cType != (byte)_ITEMDATA_.ITEM_TYPE.M_REGENERATE)
        {
            GameObject.DestroyImmediate(t_ItemObj.m_Star.gameObject);
            GameObject.DestroyImmediate(t_ItemObj.m_ItemRank.gameObject);
        }
        return t_ItemObj;
    }

    void ClickItemObj(GameObject Obj)
    {
        if (m_ClickItem != null)
        {
            m_ClickItem(this);
        }
    }

    public void SetData()
    {
        m_Icon.LoadAndSetIconEx(m_ItemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
        // The count is shown with an X prefix, so uNum 5 displays "X5".
        m_ItemNum.text          = "X" + m_ItemDBData.uNum;
        m_ItemRank.text         = m_ItemData.cRank.ToString();
    }

    public void UpdateData(DB_ITEM_DATA ItemData)
    {
        // Only the count is refreshed; icon and rank keep the values from the earlier SetData
        // call.
        m_ItemDBData    = ItemData;
        m_ItemNum.text  = "X" + m_ItemDBData.uNum;
    }

    public void Select()
    {
        m_Bg.spriteName = "bg_item_icon_p";
    }

    public void CancelSelect()
    {
        m_Bg.spriteName = "bg_item_icon";
    }
}
