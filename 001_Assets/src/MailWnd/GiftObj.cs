/*
 * Shows one reward entry of a mail. Create instantiates the prefab, shrinks it to 85 percent,
 * stores the kind, id, amount and claimed flag, and then lets SetData pick the background and
 * picture. Items and the four currency kinds share the item frame, while heroes use another frame
 * and a hero portrait. A claimed reward shows the stamp picture instead of its own. SetData
 * returns false when the item or hero id is not found, and Create then leaves the object inactive.
 * The amount label is filled only for non-zero amounts.
 */
using UnityEngine;
using TELRELIN.GameData;

public class GiftObj : MonoBehaviour 
{
    /// <summary>
    /// Chooses the picture for an item-kind gift. NONE means a real item looked up by id; the other
    /// values use fixed currency icons and ignore the id.
    /// </summary>
    public enum SPECIAL_PIC_TYPE
    {
        NONE,
        ZENY,
        DCOINT,
        PVP_POINT,
        EXPEDITION_POINT,
    }

    public UISprite m_BG;
    public UISprite m_Pic;
    public UILabel m_Num;
    public GameObject m_PicObj;
    public uint m_lID;
    public long m_lNum;
    public bool m_aType;                //TRUE 道具 FALSE 英雄
    public bool m_bIsGet;

    /// <summary>
    /// Holds a SPECIAL_PIC_TYPE value as an int and is read only when m_aType is true.
    /// </summary>
    public int m_bSpecialPic;
    
    public static GiftObj Create(Transform Parent, Vector3 Pos, bool aType, uint lID, long lNum, bool bIsGet, int bSpecialPic = (int)SPECIAL_PIC_TYPE.NONE)
    {
        GiftObj t_GiftObj;

        t_GiftObj = GData.dataLoadManager.LoadObject("GiftObj", "ResGUI/MailWnd/").GetComponent<GiftObj>();

        t_GiftObj.transform.parent = Parent;
        t_GiftObj.transform.localPosition = Pos;
        t_GiftObj.transform.localScale = new Vector3(0.85f, 0.85f, 1);

        t_GiftObj.m_aType = aType;
        t_GiftObj.m_lID = lID;
        t_GiftObj.m_lNum = lNum;
        t_GiftObj.m_bIsGet = bIsGet;
        t_GiftObj.m_bSpecialPic = bSpecialPic;
        // The object's visibility follows SetData's result, so a missing table entry yields an
        // inactive slot rather than an empty frame.
        t_GiftObj.gameObject.SetActive(t_GiftObj.SetData());
        return t_GiftObj;
    }

    public bool SetData()
    {
        _ITEMDATA_ tITEMDATA = null;
        _HERODATA_ tHERODATA = null;

        if (m_aType)
        {
            // A value outside the enum matches no case, so no sprite is set and SetData still
            // returns true.
            switch (m_bSpecialPic)
            {
            // 道具
            case (int)SPECIAL_PIC_TYPE.NONE:
                tITEMDATA = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_lID);
                // An unknown item id aborts before any sprite is set.
                if (tITEMDATA == null)
                {
                    return false;
                }
                m_BG.LoadAndSetIconEx("Item_Background", "ui07", "ResDATA/ATLAS/", true, true);
                // A claimed reward shows the stamp instead of the item icon; every branch below
                // repeats the same rule.
                if (m_bIsGet)
                {
                    m_Pic.LoadAndSetIconEx("attaendancebook_stamp", "ui06", "ResDATA/ATLAS/", true, true);
                }
                else
                {
                    m_Pic.LoadAndSetIconEx(tITEMDATA.pIcon, "item_icon", "ResDATA/ICON/", true, false);
                }
                break;

            // 赞
            case (int)SPECIAL_PIC_TYPE.ZENY:
                m_BG.LoadAndSetIconEx("Item_Background", "ui07", "ResDATA/ATLAS/", true, true);
                if (m_bIsGet)
                {
                    m_Pic.LoadAndSetIconEx("attaendancebook_stamp", "ui06", "ResDATA/ATLAS/", true, true);
                }
                else
                {
                    m_Pic.LoadAndSetIconEx("MoneyIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
                }
                break;

             // 钻石
            case (int)SPECIAL_PIC_TYPE.DCOINT:
                m_BG.LoadAndSetIconEx("Item_Background", "ui07", "ResDATA/ATLAS/", true, true);
                if (m_bIsGet)
                {
                    m_Pic.LoadAndSetIconEx("attaendancebook_stamp", "ui06", "ResDATA/ATLAS/", true, true);
                }
                else
                {
                    m_Pic.LoadAndSetIconEx("PointIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
                }
                break;

            case (int)SPECIAL_PIC_TYPE.PVP_POINT:
                m_BG.LoadAndSetIconEx("Item_Background", "ui07", "ResDATA/ATLAS/", true, true);
                if (m_bIsGet)
                {
                    m_Pic.LoadAndSetIconEx("attaendancebook_stamp", "ui06", "ResDATA/ATLAS/", true, true);
                }
                else
                {
                    m_Pic.LoadAndSetIconEx("PVPIcon", "ui_common01", "ResDATA/ATLAS/", true, true);
                }
                break;

            case (int)SPECIAL_PIC_TYPE.EXPEDITION_POINT:
                m_BG.LoadAndSetIconEx("Item_Background", "ui07", "ResDATA/ATLAS/", true, true);
                if (m_bIsGet)
                {
                    m_Pic.LoadAndSetIconEx("attaendancebook_stamp", "ui06", "ResDATA/ATLAS/", true, true);
                }
                else
                {
                    m_Pic.LoadAndSetIconEx("ExpeditionIcon", "ui09", "ResDATA/ATLAS/", true, true);
                }
                break;
            } 
        }
        else
        {
            // When m_aType is false, the id is a key into the hero table.
            tHERODATA = _GAMEDATA_<uint, _HERODATA_>.GetData(m_lID);
            if (tHERODATA == null)
            {
                return false;
            }
            m_BG.LoadAndSetIconEx("treasure_box_frame", "ui05", "ResDATA/ATLAS/", true, true);
            if (m_bIsGet)
            {
                m_Pic.LoadAndSetIconEx("attaendancebook_stamp", "ui06", "ResDATA/ATLAS/", true, true);
            }
            else
            {
                m_Pic.LoadAndSetIconEx(tHERODATA.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", true, false);
                // Hero portraits are shrunk further to 70 percent, on top of the 85 percent set by
                // Create.
                m_PicObj.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            }
        }

        // A zero amount clears the label. An item gift created with amount 0 shows no count, while
        // an amount of 500 shows "x500".
        if (m_lNum != 0)
        {
            m_Num.text = "x" + m_lNum;
        }
        else
        {
            m_Num.text = string.Empty;
        }
        return true;
    }
}
