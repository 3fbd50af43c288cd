/*
 * Lists every shopping-charge tier as a grid of ShoppingChargeObj rows. Tier data arrives through
 * the static LoadAccShoppingCharge, which replaces a shared list sorted by tier id, so rows are
 * built in ascending id order. Init builds rows only while m_bInit is false. RefreshUI destroys
 * the rows and clears the flag to rebuild from the current list, and ObjShow switches visibility
 * and calls Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class ShoppingChargeWnd : GeneralWnd<ShoppingChargeWnd>
{
    public UILabel m_Content;
    public UILabel m_Title;
    public UIGrid                                       m_Grid;
    private bool                                        m_bInit = false;
    private bool                                        m_bShow = false;
    private List<GameObject> m_AccChargeObjs = new List<GameObject>();

    /// <summary>
    /// The list is static, so data can be loaded before any window instance exists, and every
    /// instance reads the same list.
    /// </summary>
    private static SortedList<int, ShoppingCharge> m_ShoppingChargeGifts = new SortedList<int, ShoppingCharge>();

    public void RefreshUI()
    {
        foreach (GameObject go in m_AccChargeObjs)
        {
            DestroyImmediate(go);
        }
        m_AccChargeObjs.Clear();

        // Clearing the flag is what lets Init rebuild.
        m_bInit = false;

        Init();
    }

    private void Init()
    {
        if (!m_bInit)
        {
            m_bInit = true;

            ShoppingChargeObj tempObj;

            foreach (ShoppingCharge accShoppingChargeGift in m_ShoppingChargeGifts.Values)
            {
                tempObj = GData.dataLoadManager.LoadObject("ShoppingChargeObj", "ResGUI/EventWnd/").GetComponent<ShoppingChargeObj>();
                tempObj.transform.parent = m_Grid.transform;
                tempObj.transform.localPosition = new Vector3(0, 0, -1);
                // The "00#" format pads to at least three digits, so id 7 becomes "007" and name
                // order matches id order for ids up to 999.
                tempObj.name = accShoppingChargeGift.id.ToString("00#");

                NGUITools.SetActive(tempObj.gameObject, true);

                tempObj.SetData(accShoppingChargeGift);
                m_AccChargeObjs.Add(tempObj.gameObject);
            }
            m_Grid.Reposition();

            if (m_AccChargeObjs.Count > 0)
            {
                // The content text comes only from the tier with id 1; without that tier it stays
                // empty.
                m_Content.text = m_ShoppingChargeGifts.ContainsKey(1) ? m_ShoppingChargeGifts[1].sTitle : string.Empty;
            }
            else
            {
                m_Content.text = string.Empty;
            }
            // The title shows the current shopping points, but it is set only inside Init, so it
            // changes only on a build.
            m_Title.text = string.Format(_STRINGDATA_.GetString(7628), GData.PlayerParams.m_SelfData.nShoppingPoints);
        }
    }

    /// <summary>
    /// Toggles based on m_bShow, which records the last requested state rather than
    /// gameObject.activeSelf.
    /// </summary>
    public void ObjShow()
    {
        if (m_bShow)
        {
            ObjShow(false);
        }
        else
        {
            ObjShow(true);
        }
    }

    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (m_bShow)
        {
            MainScreen.self.ChangeTitleAndBg
                (
                    7627,
                    "mainscreen_title",
                    "mainscreen_bg",
                    "ui01"
                );

            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            Init();
        }
        else
        {
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
        }
    }

    public static void LoadAccShoppingCharge(ShoppingCharge[] accShoppingChargeGift)
    {
        m_ShoppingChargeGifts.Clear();

        for (int i = 0; i < accShoppingChargeGift.Length; i++)
        {
            // SortedList.Add throws ArgumentException when two records share an id.
            m_ShoppingChargeGifts.Add(accShoppingChargeGift[i].id, accShoppingChargeGift[i]);
        }
    }
}
