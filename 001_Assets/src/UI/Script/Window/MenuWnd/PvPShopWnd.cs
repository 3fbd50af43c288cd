/*
 * Shows and hides the PvP shop window and rebuilds its item list. ObjShow with true filters the
 * products through MainScreen.ScreeningProducts, taking either a newly passed array or the list
 * kept from the last call, then sets the title and music and calls CreateShopObj to rebuild the
 * grid and the point label. M2C_DrawCard plays a card-draw animation over the window and hides the
 * back keys until its close callback restores them and refreshes the buy windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class PvPShopWnd : GeneralWnd<PvPShopWnd>
{
    public UIGrid mGrid;
    public UIDraggablePanel m_DragPanel;
    public UILabel m_PvPPoint;
    bool m_bInit = false;
    bool m_bShow;
    /// <summary>
    /// Shop rows keyed by uShopProductID; each product ID may appear only once, because
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<uint, ShopObj> m_ShopObjList = new Dictionary<uint, ShopObj>();

    private List<DB_SHOP_ITEM_DATA> aPvPProductData = new List<DB_SHOP_ITEM_DATA>();

    public DrawCardAnim m_DrawCardAnim;

    public SelectNumWnd m_SelectNumWnd;
    public void ObjShow(bool bShow, DB_SHOP_ITEM_DATA[] aProductDatas = null)
    {
        m_bShow = bShow;

        if (bShow)
        {
            aPvPProductData = aProductDatas != null ? MainScreen.self.ScreeningProducts(aProductDatas.ToList()) : MainScreen.self.ScreeningProducts(aPvPProductData);
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
            MainScreen.self.ChangeTitleAndBg(8205, "mainscreen_title", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);
            CreateShopObj();
        }
        else
        {
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
    void CreateShopObj()
    {
        foreach (ShopObj obj in m_ShopObjList.Values)
        {
            // DestroyImmediate removes old rows at once, so the grid repositioned below sees only
            // the new ones; Destroy would leave them in place until the end of the frame.
            UnityEngine.Object.DestroyImmediate(obj.gameObject);
        }
        m_ShopObjList.Clear();
        foreach (DB_SHOP_ITEM_DATA data in aPvPProductData)
        {
            ShopObj obj = ShopObj.Create(mGrid.transform, data, m_SelectNumWnd.SetData, 3);
            m_ShopObjList.Add(data.uShopProductID, obj);
        }
        m_DragPanel.ResetPosition();
        mGrid.repositionNow = true;
        m_PvPPoint.text = GData.PlayerParams.m_MyPvPBattleData.iPvPPoint.ToString();
    }

    public void M2C_DrawCard(DB_HERO_DATA[] heroDBData)
    {
        // Only one animation exists at a time: any previous one is destroyed before the new one is
        // created.
        if (m_DrawCardAnim != null)
        {
            UnityEngine.Object.Destroy(m_DrawCardAnim.gameObject);
        }
        MainScreen.self.m_BackKeys.gameObject.SetActive(false);
        m_DrawCardAnim = DrawCardAnim.Create(this.transform, new Vector3(0, 0, -450), heroDBData, CloseDrawCardAnim);
    }

    public void CloseDrawCardAnim()
    {
        MainScreen.self.m_BackKeys.gameObject.SetActive(true);
        Oblefen.Tasks.MainTask.m_MainTask.RefreshAllBuyItemWnd();
        
    }
}
