/*
 * Shows one cumulative shopping-points reward tier as a row: the point threshold, the reward slots
 * and a claim button. The parent window passes a ShoppingCharge record to SetData. SetData checks
 * the player's charge dictionary and current shopping points to choose between the end mark and a
 * purple or black claim button, then fills each slot by gift type. Start wires slot objects 0 to 2
 * and the claim button to click handlers, so m_Item needs at least three entries. The button posts
 * a claim packet, and an item slot opens the shared item tip window.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class ShoppingChargeObj : MonoBehaviour
{
    /// <summary>
    /// Shows the tier's cond value, the number of shopping points the tier requires.
    /// </summary>
    public UILabel                                    m_ChargeNum;
    /// <summary>
    /// m_ItemLabel, m_Item and m_ItemIcon are parallel arrays indexed by gift slot i. SetData
    /// writes index i of each for every i below MAX_GIFT_NUM, so each array must be at least that
    /// long.
    /// </summary>
    public UILabel[]                                  m_ItemLabel;
    public GameObject[]                               m_Item;
    public UISprite[]                                 m_ItemIcon;
    public GameObject                                 m_EndMark;
    /// <summary>
    /// SetData and GetAccShoppingCharge hide the button's parent rather than the button, so the
    /// whole button group disappears.
    /// </summary>
    public GameObject                                 m_GetBtn;

    /// <summary>
    /// SetData sets this record, and GetAccShoppingCharge and ClickItem read it, so both handlers
    /// assume SetData has already run.
    /// </summary>
    public ShoppingCharge                             m_AccShoppingCharge;
    void Start()
    {
        // Each slot gets a collider so NGUI can deliver clicks to it, and a UIDragPanelContents so
        // a drag that starts on a slot still scrolls the enclosing panel.
        for (int i = 0; i < m_Item.Length; i++)
        {
            NGUITools.AddWidgetCollider(m_Item[i]);
            m_Item[i].AddComponent<UIDragPanelContents>();
        }

        // Each of the first three slots gets its own wrapper that passes a fixed index to
        // ClickItem.
        UIEventListener.Get(m_Item[0]).onClick += ClickItem1;
        UIEventListener.Get(m_Item[1]).onClick += ClickItem2;
        UIEventListener.Get(m_Item[2]).onClick += ClickItem3;
        UIEventListener.Get(m_GetBtn).onClick += GetAccShoppingCharge;
    }

    void Update()
    {
    }

    /// <summary>
    /// Rebuilds the row from one tier record. It can be called again to refresh, because both
    /// branches set the end mark, the button group and every visited slot's active state
    /// explicitly.
    /// </summary>
    public void SetData(ShoppingCharge accShoppingCharge)
    {
        m_AccShoppingCharge = accShoppingCharge;
        m_ChargeNum.text = m_AccShoppingCharge.cond.ToString();

        // When this tier id is already a key in m_ShoppingChargeDatas, the row treats the tier as
        // received: the end mark is shown and the button group is hidden.
        if (GData.PlayerParams.m_ShoppingChargeDatas.ContainsKey(m_AccShoppingCharge.id))
        {
            m_EndMark.SetActive(true);
            m_GetBtn.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_GetBtn.transform.parent.gameObject.SetActive(true);
            m_EndMark.SetActive(false);
            // Example: with cond 500, 620 points loads the purple sprite and 480 points loads the
            // black one. The sprite is the only visual cue; GetAccShoppingCharge repeats the same
            // test before sending.
            if (GData.PlayerParams.m_SelfData.nShoppingPoints >= m_AccShoppingCharge.cond)
            {
                m_GetBtn.GetComponent<UISprite>().LoadAndSetIconEx("BtnPurpleSmall", "ui_common01", "ResDATA/ATLAS/", true);
            }
            else
            {
                m_GetBtn.GetComponent<UISprite>().LoadAndSetIconEx("BtnBlack", "ui_common01", "ResDATA/ATLAS/", true);
            }
        }

        // Both arrays must hold at least MAX_GIFT_NUM entries. Otherwise no slot is touched, and
        // the slots keep whatever state the prefab or an earlier SetData left.
        if (m_AccShoppingCharge.type.Length >= (int)AccChargeGift.MAX_GIFT_NUM && m_AccShoppingCharge.num.Length >= (int)AccChargeGift.MAX_GIFT_NUM)
        {

            for (int i = 0; i < (int)AccChargeGift.MAX_GIFT_NUM; ++i)
            {
                // type[i] decides how num[i] is read. For GT_ITEM it is an item id looked up in
                // the item table; for the other gift kinds it is a quantity shown as text.
                switch ((AccChargeGift.GIFT_TYPE)m_AccShoppingCharge.type[i])
                {
                    case AccChargeGift.GIFT_TYPE.GT_ITEM:
                        {

                            // A zero or negative id, or an id missing from the item table, hides
                            // the slot instead of showing an empty icon.
                            if (m_AccShoppingCharge.num[i] > 0)
                            {
                                _ITEMDATA_ TempItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)m_AccShoppingCharge.num[i]);
                                if (TempItemData != null)
                                {
                                    m_ItemIcon[i].LoadAndSetIconEx(TempItemData.pIcon, "item_icon", "ResDATA/ICON/", true);
                                    // Only z changes. Item icons are placed at -4, while the atlas
                                    // icons in the other cases use -3.
                                    m_ItemIcon[i].transform.localPosition = new Vector3(m_ItemIcon[i].transform.localPosition.x, m_ItemIcon[i].transform.localPosition.y, -4);
                                    m_ItemLabel[i].text = TempItemData.pName;
                                    m_Item[i].SetActive(true);
                                }
                                else
                                {
                                    m_Item[i].SetActive(false);
                                }
                            }
                            else
                            {
                                m_Item[i].SetActive(false);
                            }

                            break;
                        }
                    // Score, cash, emotion and trophy gifts share one pattern: a fixed atlas
                    // sprite with num[i] as the label, so num[i] = 300 shows the sprite with
                    // "300". Zero or less hides the slot.
                    case AccChargeGift.GIFT_TYPE.GT_SCORE:
                        {
                            if (m_AccShoppingCharge.num[i] > 0)
                            {
                                m_ItemIcon[i].LoadAndSetIconEx("PointIcon", "ui_common01", "ResDATA/ATLAS/", true);
                                m_ItemIcon[i].transform.localPosition = new Vector3(m_ItemIcon[i].transform.localPosition.x, m_ItemIcon[i].transform.localPosition.y, -3);
                                m_ItemLabel[i].text = m_AccShoppingCharge.num[i].ToString();
                                
                                m_Item[i].SetActive(true);
                            }
                            else
                            {
                                m_Item[i].SetActive(false);
                            }

                            break;
                        }
                    case AccChargeGift.GIFT_TYPE.GT_CASH:
                        {
                            if (m_AccShoppingCharge.num[i] > 0)
                            {
                                m_ItemIcon[i].LoadAndSetIconEx("MoneyIcon", "ui_common01", "ResDATA/ATLAS/", true);
                                m_ItemIcon[i].transform.localPosition = new Vector3(m_ItemIcon[i].transform.localPosition.x, m_ItemIcon[i].transform.localPosition.y, -3);
                                m_ItemLabel[i].text = m_AccShoppingCharge.num[i].ToString();
                                m_Item[i].SetActive(true);
                            }
                            else
                            {
                                m_Item[i].SetActive(false);
                            }

                            break;
                        }
                    case AccChargeGift.GIFT_TYPE.GT_EMOTION:
                        {
                            if (m_AccShoppingCharge.num[i] > 0)
                            {
                                m_ItemIcon[i].LoadAndSetIconEx("LinkIcon", "ui_common01", "ResDATA/ATLAS/", true);
                                m_ItemIcon[i].transform.localPosition = new Vector3(m_ItemIcon[i].transform.localPosition.x, m_ItemIcon[i].transform.localPosition.y, -3);
                                m_ItemLabel[i].text = m_AccShoppingCharge.num[i].ToString();
                                m_Item[i].SetActive(true);
                            }
                            else
                            {
                                m_Item[i].SetActive(false);
                            }

                            break;
                        }
                    case AccChargeGift.GIFT_TYPE.GT_TROPHY:
                        {
                            if (m_AccShoppingCharge.num[i] > 0)
                            {
                                m_ItemIcon[i].LoadAndSetIconEx("AchievementIcon", "ui_common01", "ResDATA/ATLAS/", true);
                                m_ItemIcon[i].transform.localPosition = new Vector3(m_ItemIcon[i].transform.localPosition.x, m_ItemIcon[i].transform.localPosition.y, -3);
                                m_ItemLabel[i].text = m_AccShoppingCharge.num[i].ToString();
                                m_Item[i].SetActive(true);
                            }
                            else
                            {
                                m_Item[i].SetActive(false);
                            }


                            break;
                        }
                    // GT_NULL, and any type value that has no case of its own, hide the slot.
                    case AccChargeGift.GIFT_TYPE.GT_NULL:
                    default:
                        {

                            m_Item[i].SetActive(false);

                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Re-checks the two conditions SetData used, so a tier already present or one with too few
    /// points sends nothing. After posting the tier id as nQuestID, it hides the button group at
    /// once so repeated taps cannot post again. The end mark is not shown here.
    /// </summary>
    private void GetAccShoppingCharge(GameObject obj)
    {
        if (!GData.PlayerParams.m_ShoppingChargeDatas.ContainsKey(m_AccShoppingCharge.id) && GData.PlayerParams.m_SelfData.nShoppingPoints >= m_AccShoppingCharge.cond)
        {
            C2M_GetShoppingChargeGift packet = new C2M_GetShoppingChargeGift();
            packet.nQuestID = m_AccShoppingCharge.id;
            NetworkTask.PostPacket(packet);
            m_GetBtn.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each wrapper maps one fixed slot object to its index.
    /// </summary>
    private void ClickItem1(GameObject obj)
    { ClickItem(0); }
    private void ClickItem2(GameObject obj)
    { ClickItem(1); }
    private void ClickItem3(GameObject obj)
    { ClickItem(2); }

    /// <summary>
    /// Only GT_ITEM slots with a positive num react; the other gift types ignore the click. The
    /// item id is looked up, and an unknown id returns before any window is touched.
    /// </summary>
    private void ClickItem(int i)
    {
        switch ((AccChargeGift.GIFT_TYPE)m_AccShoppingCharge.type[i])
        {
            case AccChargeGift.GIFT_TYPE.GT_ITEM:
                {
                    if (m_AccShoppingCharge.num[i] > 0)
                    {
                        _ITEMDATA_ TempItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)m_AccShoppingCharge.num[i]);
                        if (TempItemData == null)
                        {
                            return;
                        }

                        if (ItemTipWnd.m_Self == null)
                        {
                            // The y offset cancels ShoppingChargeWnd's own local y, and z -150
                            // sets the tip's depth.
                            ItemTipWnd.Create(
                                                ShoppingChargeWnd.m_Self.transform,
                                                new Vector3(0, -ShoppingChargeWnd.m_Self.transform.localPosition.y, -150)
                                            );

                            // cType 2 selects the equipment layout of the tip; every other cType
                            // uses the plain item layout.
                            if (TempItemData.cType != 2)
                            {
                                ItemTipWnd.m_Self.SetItemData(TempItemData);
                            }
                            else
                            {
                                ItemTipWnd.m_Self.SetEquipData(TempItemData);
                            }
                        }
                        else
                        {
                            NGUITools.SetActive(ItemTipWnd.m_Self.gameObject, true);

                            if (TempItemData.cType != 2)
                            {
                                ItemTipWnd.m_Self.SetItemData(TempItemData);
                            }
                            else
                            {
                                ItemTipWnd.m_Self.SetEquipData(TempItemData);
                            }
                        }

                        // Pushes the item tip onto MainScreen's back-key list each time the tip is
                        // shown.
                        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ITEM_TIP_WND);
                    }
                    break;
                }
            case AccChargeGift.GIFT_TYPE.GT_SCORE:
            case AccChargeGift.GIFT_TYPE.GT_CASH:
            case AccChargeGift.GIFT_TYPE.GT_EMOTION:
            case AccChargeGift.GIFT_TYPE.GT_TROPHY:
            case AccChargeGift.GIFT_TYPE.GT_NULL:
            default:
                break;
        }
    }
}
